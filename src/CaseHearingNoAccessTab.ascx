<%@ Control %>
<Label ID="lblNoAccess" Text="You have no access to this hearing." />
