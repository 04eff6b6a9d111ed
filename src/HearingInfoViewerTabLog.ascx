<%@ Control %>
<Grid ID="gdLog" Bind="CaseHearing.HearingLogs">
	<GridColumn Bind="HearingLogKey" />
	<GridColumn Bind="LogType" />
	<GridColumn Bind="LogDateTime" />
	<GridColumn Bind="LoggedBy" />
	<GridColumn Bind="Comments" />
</Grid>
