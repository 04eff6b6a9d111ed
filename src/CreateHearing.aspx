<%@ Page Inherits="Welririx.CDR.CodeEnforcement.CreateHearing" %>
<NavigationBar ID="NavigationBar1" />
<Button ID="button1" />
<Button ID="button2" />
<Button ID="button3" />
<GroupBox ID="GroupBox2" />
<EditBox ID="ebCaseNumber" Bind="CaseHearing.Case.CaseNumber" />
<DropDownBox ID="ddbHearingType" Bind="CaseHearing.HearingType.HearingTypeKey" Required="true" />
<EditBox ID="ebHearingType" Bind="CaseHearing.HearingType.HearingType" Visible="false" />
<Button ID="btnSOP" />
<EditBox ID="ebName" Bind="CaseHearing.Name" Required="true" />
<EditBox ID="ebDocketNumber" Bind="CaseHearing.DocketNumber" />
<EditBox ID="ebLocation" Bind="CaseHearing.Location" />
<EditBox ID="ebScheduleOn" Bind="CaseHearing.ScheduleDateTime" Required="true" />
<EditBox ID="ebComments" Bind="CaseHearing.Comments" />
<Grid ID="gdAttendee" Bind="CaseHearing.HearingAttendees">
	<GridColumn ID="gridColumn1" Bind="HearingAttendeeKey" />
	<GridColumn Bind="Name" />
	<GridColumn Bind="Title" />
</Grid>
<Grid ID="gdLog" Bind="CaseHearingLog">
	<GridColumn ID="gcLogKey" Bind="HearingLogKey" />
	<GridColumn ID="gcLogType" Bind="LogType" />
	<GridColumn ID="gcLogDate" Bind="LogDateTime" />
	<GridColumn ID="gcLogBy" Bind="LoggedBy" />
	<GridColumn ID="gcComments" Bind="Comments" />
</Grid>
<AttachmentsCtl ID="AttachmentsCtl1" />
