<%@ Page %>
<NavigationBar ID="NavigationBar1" />
<Grid ID="gdCaseDetailType" Bind="CaseDetailTypes">
	<GridColumn Bind="CaseDetailTypeKey" />
	<GridColumn Bind="Description" />
</Grid>
