<%@ Control Language="C#" Inherits="IxveTix.topiclist" AutoEventWireup="false" %>
<%@ Import Namespace="IxveTix" %>
<%@ Register TagPrefix="cbbs" TagName="navigation" Src="navigation.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="actions" Src="actions.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="loggedinas" Src="loggedinas.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="pager" Src="pager.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="searchbox" Src="searchbox.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="setsections" Src="setsections.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="attachmentfilter" Src="attachmentfilter.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="filtersummary" Src="filtersummary.ascx" %>
<cbbs:loggedinas ID="LoggedInAsControl" runat="server" />
<cbbs:actions ID="ActionsControl" runat="server" />
<cbbs:navigation ID="NavigationControl" runat="server" />
<h2 id="PageTitle" runat="server"></h2>
<asp:Label ID="lblHeader" runat="server" />
<p><asp:HyperLink ID="lnkAddNew" runat="server" Text="Add new topic" />
<asp:HyperLink ID="lnkResourceArchive" runat="server" Text="Resource archive" />
<asp:HyperLink ID="lnkGroupMembers" runat="server" Text="Group members" /></p>
<cbbs:searchbox ID="SearchControl" runat="server" />
<p>Last reply:
<asp:DropDownList ID="ddlLastReply" runat="server" AutoPostBack="true">
<asp:ListItem Value="0" Text="Any time" />
<asp:ListItem Value="1" Text="In the last day" />
<asp:ListItem Value="7" Text="In the last 7 days" />
<asp:ListItem Value="30" Text="In the last 30 days" />
<asp:ListItem Value="365" Text="In the last year" />
</asp:DropDownList>
<cbbs:setsections ID="SetSectionsControl" runat="server" AutoPostBack="true" />
<asp:DropDownList ID="ddlGroupMembers" runat="server" AutoPostBack="true" />
<cbbs:attachmentfilter ID="AttachmentFilterControl" runat="server" /></p>
<cbbs:filtersummary ID="FilterSummaryControl" runat="server" />
<table width="100%" border="1" cellspacing="0" cellpadding="3">
<tr>
<th><asp:LinkButton ID="lnkbtnTitle" runat="server" Text="Topic" CausesValidation="false" /><asp:Image ID="imgTitle" runat="server" Visible="false" EnableViewState="false" AlternateText="sorted" /></th>
<th><asp:LinkButton ID="lnkAuthor" runat="server" Text="Author" CausesValidation="false" /><asp:Image ID="imgAuthor" runat="server" Visible="false" EnableViewState="false" AlternateText="sorted" /></th>
<th><asp:LinkButton ID="lnkReplies" runat="server" Text="Replies" CausesValidation="false" /><asp:Image ID="imgReplies" runat="server" Visible="false" EnableViewState="false" AlternateText="sorted" /></th>
<th><asp:LinkButton ID="lnkbtnLastReply" runat="server" Text="Last reply" CausesValidation="false" /><asp:Image ID="imgLastReply" runat="server" Visible="false" EnableViewState="false" AlternateText="sorted" /></th>
</tr>
<asp:Repeater ID="rptTopicList" runat="server">
<ItemTemplate><tr>
<td><%# CBBS_TopicsAndReplies.OutputMessage((RepeaterItem)Container, CBBS_User.Browser, RowType.Odd, MessageType.Topic, CBBS_TopicFilter.CBBSID, LoggedInUser.IsAdmin) %></td>
<td><%# CBBS_Strings.OutputAuthor(Convert.ToString(DataBinder.Eval(Container.DataItem, "Author")), Convert.ToString(DataBinder.Eval(Container.DataItem, "AuthorEmail")), DataBinder.Eval(Container.DataItem, "AuthenticatedAuthor"), DataBinder.Eval(Container.DataItem, "UserID"), Convert.ToBoolean(DataBinder.Eval(Container.DataItem, "IsAnonymous")), LoggedInUser.IsAdmin, CBBS_TopicFilter.CBBSID.ToString()) %></td>
<td><%# DataBinder.Eval(Container.DataItem, "Replies") %></td>
<td><%# CBBS_Strings.OutputDateTime(DataBinder.Eval(Container.DataItem, "LastReply")) %></td>
</tr></ItemTemplate>
<AlternatingItemTemplate><tr>
<td><%# CBBS_TopicsAndReplies.OutputMessage((RepeaterItem)Container, CBBS_User.Browser, RowType.Even, MessageType.Topic, CBBS_TopicFilter.CBBSID, LoggedInUser.IsAdmin) %></td>
<td><%# CBBS_Strings.OutputAuthor(Convert.ToString(DataBinder.Eval(Container.DataItem, "Author")), Convert.ToString(DataBinder.Eval(Container.DataItem, "AuthorEmail")), DataBinder.Eval(Container.DataItem, "AuthenticatedAuthor"), DataBinder.Eval(Container.DataItem, "UserID"), Convert.ToBoolean(DataBinder.Eval(Container.DataItem, "IsAnonymous")), LoggedInUser.IsAdmin, CBBS_TopicFilter.CBBSID.ToString()) %></td>
<td><%# DataBinder.Eval(Container.DataItem, "Replies") %></td>
<td><%# CBBS_Strings.OutputDateTime(DataBinder.Eval(Container.DataItem, "LastReply")) %></td>
</tr></AlternatingItemTemplate>
</asp:Repeater>
</table>
<asp:Panel ID="pnlNoTopics" runat="server"><p>There are no topics to show.</p></asp:Panel>
<cbbs:pager ID="PageControl" runat="server" />
