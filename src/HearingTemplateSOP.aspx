<%@ Page Inherits="Welririx.CDR.CodeEnforcement.HearingTemplateSOP" %>
<NavigationBar ID="NavigationBar1" />
<GroupBox ID="GroupBox1" />
<HTMLComments ID="htmlSOP" Bind="CaseHearing.HearingType.StandardOperationProcedure" />
