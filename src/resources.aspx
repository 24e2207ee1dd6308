<%@ Page Language="C#" Inherits="IxveTix.resources1" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="header" Src="header.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="footer" Src="footer.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="resources" Src="resources.ascx" %>
<html>
<head><title>Resource Archive</title><script type="text/javascript" src="cbbs.js"></script></head>
<body>
<form id="frmResources" runat="server">
<cbbs:header ID="Header" runat="server" />
<cbbs:resources id="wucResources" runat="server" />
<cbbs:footer ID="Footer" runat="server" />
</form>
</body>
</html>
