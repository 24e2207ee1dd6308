<%@ Page Language="C#" Inherits="IxveTix.CBBS_Rules" AutoEventWireup="false" %>
<html>
<head><title>Rules</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Label id="lblRules" runat="server" />
<p><asp:HyperLink id="lnkCloseWindow" runat="server" NavigateUrl="javascript:window.close()" Text="Close window" /></p>
</form>
</body>
</html>
