<%@ Page %>
<NavigationBar ID="NavigationBar1" />
<EditBox ID="ebCaseNumber" Bind="Case.CaseNumber" />
<EditBox ID="ebCaseType" Bind="Case.CaseType.Description" />
<Label ID="lblStatus" />
<UserControlContainer ID="HearingUserControlContainer" Bind="Case.CaseKey" AppletMoniker="Welririx.CDR.CodeEnforcement.CodeEnforcementHearingApplet" />
