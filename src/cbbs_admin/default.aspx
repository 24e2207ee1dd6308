<%@ Page Language="C#" Inherits="IxveTix.cbbs_admin.editlist" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="adminnav" Src="nav.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="loggedinas" Src="../loggedinas.ascx" %>
<html>
<head><title>Administration: forums and groups</title><script type="text/javascript" src="../cbbs.js"></script></head>
<body>
<form id="frmEditList" runat="server">
<cbbs:adminnav ID="Navigation" runat="server" SelectedPage="editexisting" />
<cbbs:loggedinas ID="LoggedInAs" runat="server" />
<h2>Forums and groups</h2>
<p><asp:HyperLink ID="lnkAddNewGroup" runat="server" NavigateUrl="addgroup.aspx">Add a group</asp:HyperLink>
| <asp:HyperLink ID="lnkAddNewForum" runat="server" NavigateUrl="addnew.aspx">Add a forum</asp:HyperLink></p>
<table id="tblForums" cellpadding="4" cellspacing="0" border="1">
<asp:Repeater ID="rptForums" runat="server" EnableViewState="false">
<ItemTemplate><%# OutputForumRow(Container) %></ItemTemplate>
</asp:Repeater>
</table>
<asp:Panel ID="pnlNoForums" runat="server"><p>There are no groups or forums yet.</p></asp:Panel>
<asp:Button ID="btnDelete" runat="server" Text="Delete" Visible="false" />
</form>
</body>
</html>
