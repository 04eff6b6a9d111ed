<%@ Control %>
<EditBox ID="ebName" Bind="CaseHearing.Name" />
<EditBox ID="ebLocation" Bind="CaseHearing.Location" />
<EditBox ID="ebScheduleOn" Bind="CaseHearing.ScheduleDateTime" Required="true" />
<EditBox ID="ebComments" Bind="CaseHearing.Comments" />
