<%@ Control %>
<AttachmentsCtl ID="AttachmentsCtl1" />
