<%@ Control Inherits="Welririx.CDR.CodeEnforcement.CaseHearingViewerDetailCommentsTab" %>
<HTMLComments ID="hcComments" Bind="HearingDetail.Comments" />
