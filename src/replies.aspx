<%@ Page Language="C#" Inherits="IxveTix.replies1" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="header" Src="header.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="footer" Src="footer.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="replies" Src="replies.ascx" %>
<html>
<head><title><asp:Literal runat="server" Text="<%$ AppSettings:PageTitle %>" /></title></head>
<body>
<form id="frmReplies" runat="server">
<cbbs:header ID="Header" runat="server" />
<cbbs:replies ID="Replies" runat="server" />
<cbbs:footer ID="Footer" runat="server" />
</form>
</body>
</html>
