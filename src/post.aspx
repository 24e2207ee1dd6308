<%@ Page Language="C#" Inherits="IxveTix.post1" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="header" Src="header.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="footer" Src="footer.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="post" Src="post.ascx" %>
<html>
<head><title>Post</title></head>
<body>
<form id="Form1" method="post" runat="server">
<cbbs:header id="PageHeader" runat="server" />
<cbbs:post id="Post" runat="server" />
<cbbs:footer id="PageFooter" runat="server" />
</form>
</body>
</html>
