<%@ Page Inherits="Welririx.CDR.CodeEnforcement.CaseHearingTypePopupLite" %>
<NavigationBar ID="NavigationBar1" />
<Grid ID="gdSearch" Bind="CaseHearingTypeCollection">
	<GridColumn Bind="HearingTypeKey" />
	<GridColumn Bind="HearingType" />
	<GridColumn Bind="Description" />
</Grid>
