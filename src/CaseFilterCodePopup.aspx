<%@ Page %>
<NavigationBar ID="NavigationBar1" />
<EditBox ID="ebCode" />
<Grid ID="gdFilterCode">
	<GridColumn Bind="FilterCode.Code" />
	<GridColumn Bind="FilterCode.Code.Description" />
</Grid>
