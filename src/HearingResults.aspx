<%@ Page Inherits="Welririx.CDR.CodeEnforcement.HearingResults" %>
<NavigationBar ID="NavigationBar1" />
<GroupBox ID="GroupBox1" />
<EditBox ID="ebCaseNumber" Bind="CaseHearing.Case.CaseNumber" />
<EditBox ID="ebHearingType" Bind="CaseHearing.HearingType.HearingType" />
<EditBox ID="ebDocketNumber" Bind="CaseHearing.DocketNumber" />
<EditBox ID="ebResult" Bind="CaseHearing.HearingResult.Code" />
<EditBox ID="ebStartOn" Bind="CaseHearing.StartDateTime" />
<EditBox ID="ebCompleteOn" Bind="CaseHearing.CompleteDateTime" />
<EditBox ID="ebRecordBy" Bind="CaseHearing.RecordedBy" />
<EditBox ID="ebResultNotes" Bind="CaseHearing.ResultNotes" />
<Grid ID="gdLog" Bind="CaseHearingLog">
	<GridColumn Bind="HearingLogKey" />
	<GridColumn Bind="LogType" />
	<GridColumn Bind="LogDateTime" />
	<GridColumn Bind="LoggedBy" />
	<GridColumn Bind="Comments" />
</Grid>
<AttachmentsCtl ID="AttachmentsCtl1" />
<Button ID="button1" />
<Button ID="button2" />
<Button ID="button3" />
