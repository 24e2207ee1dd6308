<%@ Page Language="C#" Inherits="IxveTix.groupmemberslist" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="header" Src="header.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="footer" Src="footer.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="groupmembers" Src="GroupMembers.ascx" %>
<html>
<head><title>Group Members</title><script type="text/javascript" src="cbbs.js"></script></head>
<body>
<form id="frmGroupMembers" runat="server">
<cbbs:header ID="Header" runat="server" />
<cbbs:groupmembers id="wucGroupMembers" runat="server" />
<cbbs:footer ID="Footer" runat="server" />
</form>
</body>
</html>
