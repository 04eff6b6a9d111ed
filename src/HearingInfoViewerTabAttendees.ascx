<%@ Control %>
<Grid ID="gdAttendee" Bind="CaseHearing.HearingAttendees">
	<GridColumn Bind="HearingAttendeeKey" />
	<GridColumn Bind="Name" />
	<GridColumn Bind="Title" />
	<GridColumn Bind="Comments" />
</Grid>
