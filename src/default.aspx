<%@ Page Language="C#" Inherits="IxveTix.CBBS_ForumList" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="header" Src="header.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="footer" Src="footer.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="forumlist" Src="ForumList.ascx" %>
<html>
<head><title id="PageTitle" runat="server"><asp:Literal runat="server" Text="<%$ AppSettings:PageTitle %>" /></title></head>
<body>
<form id="Form1" runat="server">
<cbbs:header id="Header" runat="server" />
<cbbs:forumlist id="ForumList" runat="server" />
<cbbs:footer id="Footer" runat="server" />
</form>
</body>
</html>
