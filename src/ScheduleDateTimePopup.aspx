<%@ Page Inherits="Welririx.CDR.CodeEnforcement.ScheduleDateTimePopup" %>
<NavigationBar ID="NavigationBar1" />
<GroupBox ID="GroupBox1" />
<EditBox ID="ebScheduleDateTime" Type="DateTime" Required="true" />
