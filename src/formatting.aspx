<%@ Page Language="C#" Inherits="IxveTix.formatting" AutoEventWireup="false" %>
<html>
<head><title>Formatting</title><script type="text/javascript" src="cbbs.js"></script></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Table id="tblFormatting" runat="server" />
<p><a href="javascript:window.close()">Close window</a></p>
</form>
</body>
</html>
