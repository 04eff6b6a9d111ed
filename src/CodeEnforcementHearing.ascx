<%@ Control Inherits="Welririx.CDR.CodeEnforcement.CodeEnforcementHearing" %>
<Grid ID="gdCaseHearing" Zoom="Welririx.CDR.CodeEnforcement.HearingInfoViewerApplet">
	<GridColumn Bind="CaseHearing.CaseHearingKey" />
	<GridColumn Bind="CaseHearing.HearingType.HearingType" />
	<GridColumn Bind="CaseHearing.Name" />
	<GridColumn Bind="CaseHearing.Location" />
	<GridColumn Bind="CaseHearing.ScheduleDateTime" />
	<GridColumn Bind="CaseHearing.StartDateTime" />
	<GridColumn ID="COMPDTTM" Bind="CaseHearing.CompleteDateTime" />
	<GridColumn ID="RESULTDESC" Bind="CaseHearing.HearingResult.Code" />
</Grid>
