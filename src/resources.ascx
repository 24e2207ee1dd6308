<%@ Control Language="C#" Inherits="IxveTix.resources" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="loggedinas" Src="loggedinas.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="actions" Src="actions.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="navigation" Src="navigation.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="searchbox" Src="searchbox.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="pager" Src="pager.ascx" %>
<cbbs:loggedinas id="LoggedInAsControl" runat="server" />
<cbbs:actions id="ActionsControl" runat="server" />
<cbbs:navigation id="NavigationControl" runat="server" />
<h2 id="PageTitle" runat="server">Resource Archive</h2>
<cbbs:searchbox id="SearchControl" runat="server" />
<table>
<tr>
<th><asp:LinkButton id="lnkbtnContributedOn" runat="server" Text="Added" /><asp:Image id="imgContributedOn" runat="server" Visible="false" EnableViewState="false" AlternateText="sorted" /></th>
<th><asp:LinkButton id="lnkbtnFileTitle" runat="server" Text="Title" /><asp:Image id="imgFileTitle" runat="server" Visible="false" EnableViewState="false" AlternateText="sorted" /></th>
<th><asp:LinkButton id="lnkbtnUploadedBy" runat="server" Text="Uploaded by" /><asp:Image id="imgUploadedBy" runat="server" Visible="false" EnableViewState="false" AlternateText="sorted" /></th>
<th><asp:LinkButton id="lnkbtnFileName" runat="server" Text="File" /><asp:Image id="imgFileName" runat="server" Visible="false" EnableViewState="false" AlternateText="sorted" /></th>
<th><asp:LinkButton id="lnkbtnFileSize" runat="server" Text="Size" /><asp:Image id="imgFileSize" runat="server" Visible="false" EnableViewState="false" AlternateText="sorted" /></th>
</tr>
<asp:Repeater id="rptResourceList" runat="server"><ItemTemplate>
<tr class="resource">
<td><%# DataBinder.Eval(Container.DataItem, "Added", "{0:dd MMM yyyy HH:mm}") %></td>
<td><%# OutputFileDetails((int)DataBinder.Eval(Container.DataItem, "PostId"), (int)DataBinder.Eval(Container.DataItem, "ParentId"), Convert.ToString(DataBinder.Eval(Container.DataItem, "Title")), Convert.ToString(DataBinder.Eval(Container.DataItem, "Description"))) %></td>
<td><%# DataBinder.Eval(Container.DataItem, "Author") %></td>
<td><%# OutputFileName(Convert.ToString(DataBinder.Eval(Container.DataItem, "Ref")), Convert.ToString(DataBinder.Eval(Container.DataItem, "Name"))) %></td>
<td><%# DataBinder.Eval(Container.DataItem, "Size") %> bytes</td>
</tr>
</ItemTemplate></asp:Repeater>
</table>
<asp:Panel id="pnlNoResources" runat="server">There are no resources in this archive.</asp:Panel>
<cbbs:pager id="PageControl" runat="server" />
