<%@ Control Inherits="Welririx.CDR.CodeEnforcement.HearingListforResults" %>
<NavigationBar ID="NavigationBar1" />
<SearchGridLayout ID="SearchGridLayout1" />
<GroupBox ID="GroupBox1" />
<EditBox ID="ebHearingKey" Bind="CaseHearing.CaseHearingKey" />
<EditBox ID="ebCaseNum" Bind="CaseHearing.Case.CaseNumber" />
<EditBox ID="ebCaseType" Bind="CaseHearing.Case.CaseType.CaseType" />
<EditBox ID="ebDocketNum" Bind="CaseHearing.DocketNumber" />
<EditBox ID="ebHearingType" Bind="CaseHearing.HearingType" Type="String" />
<EditBox ID="ebName" Bind="CaseHearing.Name" />
<EditBox ID="ebLocation" Bind="CaseHearing.Location" />
<EditBox ID="ebScheduleOn" Bind="CaseHearing.ScheduleDateTime" />
<EditBox ID="ebResult" Bind="CaseHearing.HearingResult.Code" />
<CheckBox ID="cbNoResult" />
<Button ID="button1" />
<Grid ID="gdHearingList">
	<GridColumn ID="gridColumn1" Bind="CaseHearing.CaseHearingKey" />
	<GridColumn Bind="CaseHearing.Case.CaseNumber" />
	<GridColumn ID="gcHearingType" Bind="CaseHearing.HearingType.HearingType" />
	<GridColumn Bind="CaseHearing.Name" />
	<GridColumn Bind="CaseHearing.Location" />
	<GridColumn Bind="CaseHearing.ScheduleDateTime" />
	<GridColumn ID="gcCompleteDate" Bind="CaseHearing.CompleteDateTime" />
	<GridColumn ID="gcResult" Bind="CaseHearing.HearingResult.Code" />
</Grid>
