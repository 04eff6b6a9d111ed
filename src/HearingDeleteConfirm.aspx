<%@ Page Inherits="Welririx.CDR.CodeEnforcement.HearingDeleteConfirm" %>
<NavigationBar ID="NavigationBar1" />
<GroupBox ID="GroupBox1" />
<Label ID="Label1" Text="Delete the selected hearing(s)?" />
