<%@ Page Language="C#" Inherits="IxveTix.__deltopic" AutoEventWireup="false" %>
<html>
<head><title><asp:Literal runat="server" Text="<%$ AppSettings:PageTitle %>" /></title></head>
<body>
<form id="frmDelTopic" runat="server">
<asp:Label ID="lblError" runat="server" />
</form>
</body>
</html>
