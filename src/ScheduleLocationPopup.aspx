<%@ Page Inherits="Welririx.CDR.CodeEnforcement.ScheduleLocationPopup" %>
<NavigationBar ID="NavigationBar1" />
<GroupBox ID="GroupBox1" />
<EditBox ID="ebHearingLocation" Required="true" />
