<%@ Control %>
<Grid ID="gridCaseDetails" Bind="CaseHearing.Case.Details">
	<GridColumn Bind="CaseDetailKey" />
	<GridColumn Bind="CaseDetailType.Description" />
</Grid>
