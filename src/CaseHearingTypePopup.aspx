<%@ Page Inherits="Welririx.CDR.CodeEnforcement.CaseHearingTypePopup" %>
<NavigationBar ID="NavigationBar1" />
<EditBox ID="ebHearingType" Bind="CaseHearingType.HearingType" />
<CheckBox ID="ckEffectiveOnly" Value="true" />
<Button ID="btnSearch" />
<Button ID="btnClear" />
<Grid ID="gdSearch">
	<GridColumn ID="gridColumn1" Bind="CaseHearingType.HearingTypeKey" />
	<GridColumn Bind="CaseHearingType.HearingType" />
	<GridColumn ID="gcDescription" Bind="CaseHearingType.Description" />
	<GridColumn Bind="CaseHearingType.EffectiveDate" />
	<GridColumn Bind="CaseHearingType.ExpireDate" />
	<GridColumn ID="gcCaseType" Bind="CaseHearingType.CaseType" HideAlways="true" />
</Grid>
