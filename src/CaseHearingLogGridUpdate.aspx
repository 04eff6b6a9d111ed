<%@ Page Inherits="Welririx.CDR.CodeEnforcement.CaseHearingLogGridUpdate" %>
<NavigationBar ID="NavigationBar1" />
<GroupBox ID="GroupBox1" />
<EditBox ID="ebLogType" Bind="Log.LogType" Required="true" />
<EditBox ID="ebLogFromDate" Bind="Log.LogDateTime" Required="true" />
<EditBox ID="ebStartedBy" Bind="Log.LoggedBy" />
<HTMLComments ID="HTMLComments1" Bind="Log.Comments" />
