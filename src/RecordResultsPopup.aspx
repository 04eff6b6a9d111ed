<%@ Page Inherits="Welririx.CDR.CodeEnforcement.RecordResultsPopup" %>
<NavigationBar ID="NavigationBar1" />
<GroupBox ID="GroupBox1" />
<EditBox ID="ebResult" Required="true" />
<EditBox ID="ebResultDate" Type="DateTime" Required="true" />
<EditBox ID="ebRecordBy" />
<EditBox ID="ebResultNotes" />
