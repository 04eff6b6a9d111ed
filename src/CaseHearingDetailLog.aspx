<%@ Page Inherits="Welririx.CDR.CodeEnforcement.CaseHearingDetailLog" %>
<NavigationBar ID="nbDetail" />
<GroupBox ID="GroupBox1" />
<EditBox ID="ebDescription" Bind="Detail.HearingDetailType.Description" />
<Grid ID="gDetailsLog" Bind="DetailLog">
	<GridColumn ID="gridColumn1" Bind="LogDateTime" />
	<GridColumn ID="gridColumn2" Bind="LoggedBy" />
	<GridColumn ID="gridColumn3" Bind="Change" />
</Grid>
