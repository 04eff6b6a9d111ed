<%@ Page Inherits="Welririx.CDR.CodeEnforcement.HearingInfoViewer" %>
<NavigationBar ID="nbHearingInfoViewer" />
<GroupBox ID="GroupBox2" />
<EditBox ID="ebHearingKey" Bind="CaseHearing.CaseHearingKey" />
<EditBox ID="ebCaseNumber" Bind="CaseHearing.Case.CaseNumber" />
<EditBox ID="ebHearingType" Bind="CaseHearing.HearingType.HearingType" />
<EditBox ID="ebHearingTypeDescription" Bind="CaseHearing.HearingType.Description" />
<EditBox ID="ebDocketNumber" Bind="CaseHearing.DocketNumber" />
<Button ID="btnSOP" />
<Button ID="btPrevious" />
<Button ID="btNext" />
<TabPane ID="tpHearingInfo">
	<TabPage ID="tabPage1" Moniker="Welririx.CDR.CodeEnforcement.HearingInfoViewerApplet" Method="Rule_swpInformation" />
	<TabPage ID="tabPage2" Moniker="Welririx.CDR.CodeEnforcement.HearingInfoViewerApplet" Method="Rule_swpResults" />
	<TabPage ID="tabPage3" Moniker="Welririx.CDR.CodeEnforcement.HearingInfoViewerApplet" Method="Rule_swpAttendees" />
	<TabPage ID="tabPage4" Moniker="Welririx.CDR.CodeEnforcement.HearingInfoViewerApplet" Method="Rule_swpLog" />
	<TabPage ID="tabPage5" Moniker="Welririx.CDR.CodeEnforcement.HearingInfoViewerApplet" Method="Rule_swpAttachments" />
	<TabPage ID="tpgHearingDetailsPage" Moniker="Welririx.CDR.CodeEnforcement.HearingInfoViewerApplet" Method="Rule_swpHearingDetails" />
	<TabPage ID="tpgCaseDetailsPage" Moniker="Welririx.CDR.CodeEnforcement.HearingInfoViewerApplet" Method="Rule_swpCaseDetails" />
	<TabPage ID="tabPageHidden" Moniker="Welririx.CDR.CodeEnforcement.HearingInfoViewerApplet" Method="Rule_swpPermission" Visible="false" />
</TabPane>
