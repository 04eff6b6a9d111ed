<%@ Control %>
<EditBox ID="ebResult" Bind="CaseHearing.HearingResult.Code" />
<EditBox ID="ebStartOn" Bind="CaseHearing.StartDateTime" />
<EditBox ID="ebCompleteOn" Bind="CaseHearing.CompleteDateTime" />
<EditBox ID="ebRecordBy" Bind="CaseHearing.RecordedBy" />
<HTMLComments ID="HTMLCommentsResultNotes" Bind="CaseHearing.ResultNotes" />
