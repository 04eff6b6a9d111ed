<%@ Page Inherits="Welririx.CDR.CodeEnforcement.CaseHearingDetailsPopup" %>
<NavigationBar ID="PageNavBar" />
<Button ID="button1" />
<Button ID="button2" />
<Button ID="button3" />
<Grid ID="HearingDetailTypeGrid">
	<GridColumn ID="intName" Bind="HearingDetailType.HearingDetailTypeKey" />
	<GridColumn ID="gridColumn1" Bind="HearingDetailType.Description" />
	<GridColumn ID="gridColumn2" Bind="HearingDetailType.AddOnConditionFormula.HandlerDisplayName" />
	<GridColumn ID="gridColumn3" Bind="HearingDetailType.DisplayOrder" />
	<GridColumn ID="gridColumn4" Bind="HearingDetailType.PagePath" />
	<GridColumn ID="gridColumn5" Bind="HearingDetailType.ClassName" />
	<GridColumn ID="gridColumn6" />
</Grid>
