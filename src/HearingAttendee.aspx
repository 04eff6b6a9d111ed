<%@ Page Inherits="Welririx.CDR.CodeEnforcement.HearingAttendee" %>
<NavigationBar ID="NavigationBar1" />
<GroupBox ID="GroupBox1" />
<EditBox ID="ebAttendeeName" Bind="CaseHearingAttendee.Name" Required="true" />
<EditBox ID="ebAttendeeTitle" Bind="CaseHearingAttendee.Title" />
<HTMLComments ID="htmlAttndComments" Bind="CaseHearingAttendee.Comments" />
<Button ID="button1" />
<Button ID="button2" />
<Button ID="button3" />
