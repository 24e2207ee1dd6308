<%@ Page Language="C#" Inherits="IxveTix.cbbs_admin._wuclogin" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="header" Src="header.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="footer" Src="footer.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="login" Src="login.ascx" %>
<html>
<head><title><asp:Literal runat="server" Text="<%$ AppSettings:PageTitle %>" /> - Login</title></head>
<body>
<form id="Form1" runat="server">
<cbbs:header id="Header" runat="server" />
<cbbs:login id="wucLogin" runat="server" />
<cbbs:footer id="Footer" runat="server" />
</form>
</body>
</html>
