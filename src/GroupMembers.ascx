<%@ Control Language="C#" Inherits="IxveTix.groupmembers" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="loggedinas" Src="loggedinas.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="actions" Src="actions.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="navigation" Src="navigation.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="searchbox" Src="searchbox.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="pager" Src="pager.ascx" %>
<cbbs:loggedinas id="LoggedInAsControl" runat="server" />
<cbbs:actions id="ActionsControl" runat="server" />
<cbbs:navigation id="NavigationControl" runat="server" />
<h2 id="PageTitle" runat="server">Group Members</h2>
<cbbs:searchbox id="SearchControl" runat="server" />
<table>
<tr>
<th><asp:LinkButton id="lnkbtnUsername" runat="server" Text="Username" /><asp:Image id="imgUsername" runat="server" Visible="false" EnableViewState="false" AlternateText="sorted" /></th>
<th><asp:LinkButton id="lnkbtnFileName" runat="server" Text="Name" /><asp:Image id="imgName" runat="server" Visible="false" EnableViewState="false" AlternateText="sorted" /></th>
<th><asp:LinkButton id="lnkbtnFileSize" runat="server" Text="Email" /><asp:Image id="imgEmail" runat="server" Visible="false" EnableViewState="false" AlternateText="sorted" /></th>
</tr>
<asp:Repeater id="rptGroupMembersList" runat="server"><ItemTemplate>
<tr class="member">
<td><%# DataBinder.Eval(Container.DataItem, "Username") %></td>
<td><%# DataBinder.Eval(Container.DataItem, "Name") %></td>
<td><%# OutputEmailAddress(Convert.ToString(DataBinder.Eval(Container.DataItem, "Email"))) %></td>
</tr>
</ItemTemplate></asp:Repeater>
</table>
<asp:Panel id="pnlNoResources" runat="server">This group has no members.</asp:Panel>
<cbbs:pager id="PageControl" runat="server" />
