<%@ Control %>
<Grid ID="gridHearingDetails" Bind="CaseHearing.Details" Zoom="Welririx.CDR.CodeEnforcement.CaseHearingViewerDetailApplet">
	<GridColumn Bind="HearingDetailKey" />
	<GridColumn Bind="HearingDetailType.Description" />
	<GridColumn Bind="Comments" />
</Grid>
