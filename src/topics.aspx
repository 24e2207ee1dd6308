<%@ Page Language="C#" Inherits="IxveTix.topiclistpage" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="header" Src="header.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="footer" Src="footer.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="topiclist" Src="CBBS_TopicList.ascx" %>
<html>
<head><title><asp:Literal runat="server" Text="<%$ AppSettings:PageTitle %>" /></title></head>
<body>
<form id="frmTopics" runat="server">
<cbbs:header ID="Header" runat="server" />
<cbbs:topiclist ID="TopicList" runat="server" />
<cbbs:footer ID="Footer" runat="server" />
</form>
</body>
</html>
