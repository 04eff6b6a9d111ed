<%@ Page Inherits="Welririx.CDR.CodeEnforcement.CaseHearingViewerDetail" %>
<NavigationBar ID="nbDetail" />
<EditBox ID="ebDetailType" Bind="HearingDetail.HearingDetailType.Description" />
<TabPane ID="tpViewerDetail">
	<TabPage ID="tbDetail" Moniker="Welririx.CDR.CodeEnforcement.CaseHearingViewerDetailApplet" Method="Rule_swpDetails" />
	<TabPage ID="tbComment" Moniker="Welririx.CDR.CodeEnforcement.CaseHearingViewerDetailApplet" Method="OnSelectComments" />
</TabPane>
