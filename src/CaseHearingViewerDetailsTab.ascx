<%@ Control Inherits="Welririx.CDR.CodeEnforcement.CaseHearingViewerDetailsTab" %>
<EditBox ID="ebHearingName" Bind="HearingDetail.CaseHearing.Name" />
<EditBox ID="ebDescription" Bind="HearingDetail.HearingDetailType.Description" />
<UserControlContainer ID="UserControlUcc" />
