<%@ Page Language="C#" Inherits="IxveTix.wucMoveTopic" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="header" Src="header.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="footer" Src="footer.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="movetopic" Src="MoveTopic.ascx" %>
<html>
<head><title><asp:Literal runat="server" Text="<%$ AppSettings:PageTitle %>" /></title></head>
<body>
<form id="frmMoveTopic" runat="server">
<cbbs:header ID="Header" runat="server" />
<cbbs:movetopic ID="MoveTopic" runat="server" />
<cbbs:footer ID="Footer" runat="server" />
</form>
</body>
</html>
