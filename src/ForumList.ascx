<%@ Control Language="C#" Inherits="IxveTix.forumlist" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="navigation" Src="navigation.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="actions" Src="actions.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="loggedinas" Src="loggedinas.ascx" %>
<cbbs:loggedinas id="LoggedInAs" runat="server" />
<cbbs:navigation id="NavigationControl" runat="server" />
<cbbs:actions id="ActionsControl" runat="server" />
<h2 id="PageTitle" runat="server">Forums</h2>
<table border="1" cellspacing="0" cellpadding="3">
<tr><th>Forum</th><th>Topics</th><th>Replies</th><th>Last reply</th></tr>
<asp:Repeater id="rptForums" runat="server"><ItemTemplate><%# OutputForumRow(Container) %></ItemTemplate></asp:Repeater>
</table>
<asp:Panel id="pnlNoForums" runat="server"><p>There are no forums to show.</p></asp:Panel>
<asp:DataGrid id="dgCBList" runat="server" Visible="false" />
