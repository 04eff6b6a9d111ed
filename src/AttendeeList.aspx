<%@ Page %>
<NavigationBar ID="NavigationBar1" />
<Grid ID="gdAttendeeList" Bind="CaseHearingAttendee">
	<GridColumn Bind="HearingAttendeeKey" />
	<GridColumn Bind="Name" />
	<GridColumn Bind="Title" />
</Grid>
