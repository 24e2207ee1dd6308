<%@ Control Language="C#" Inherits="IxveTix.replies" AutoEventWireup="false" %>
<%@ Import Namespace="IxveTix" %>
<%@ Register TagPrefix="cbbs" TagName="navigation" Src="navigation.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="actions" Src="actions.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="loggedinas" Src="loggedinas.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="adminoptions" Src="adminoptions.ascx" %>
<cbbs:loggedinas ID="LoggedInAs" runat="server" />
<cbbs:actions ID="Actions" runat="server" />
<cbbs:navigation ID="Navigation" runat="server" />
<h2 id="PageTitle" runat="server"><asp:Label ID="lblPageTitle" runat="server" /><asp:Label ID="lblTitle" runat="server" /></h2>
<asp:Label ID="lblTopicTitle" runat="server" /><asp:Label ID="lblTopicPosted" runat="server" /><asp:Label ID="lblTopicAuthor" runat="server" /><asp:Label ID="lblTopicAttachment" runat="server" /><asp:Label ID="lblTopicMessage" runat="server" /><asp:Label ID="lblOrderByField" runat="server" /><asp:Label ID="lblOrderByDirection" runat="server" />
<table width="100%" border="1" cellspacing="0" cellpadding="3">
<tr><td>Posted <asp:Label ID="lblPosted" runat="server" /> by <asp:Label ID="lblAuthor" runat="server" /></td></tr>
<tr><td><asp:Label ID="lblMessage" runat="server" /></td></tr>
<asp:PlaceHolder ID="plcAttachment" runat="server" Visible="false"><tr><td><asp:Label ID="lblAttachmentLink" runat="server" /></td></tr></asp:PlaceHolder>
<tr id="trAdminOptions" runat="server"><td><asp:Label ID="lblAdminOptions" runat="server" Text="Administrator: " /><cbbs:adminoptions ID="AdminOptions" runat="server" /></td></tr>
</table>
<p><asp:CheckBox ID="chkSubscribe" runat="server" Text="E-mail me when someone replies to this topic" />
<asp:HyperLink ID="lnkAddReply" runat="server" Text="Add a reply" /></p>
<h3><asp:Label ID="lblReplies" runat="server" Text="Replies %replies%" EnableViewState="false" /></h3>
<asp:HyperLink ID="lnkExpandCollapseAll" runat="server" Text="Expand / collapse all" />
<asp:Repeater ID="rptReplyList" runat="server">
<ItemTemplate><div style='margin-left:<%# CBBS_User.Browser == BrowserType.IE ? 0 : 16 * (int)DataBinder.Eval(Container.DataItem, "Depth") %>px'><%# CBBS_TopicsAndReplies.OutputMessage((RepeaterItem)Container, CBBS_User.Browser, RowType.Odd, MessageType.Reply, CBBSID, LoggedInUser.IsAdmin, ref ExpandCollapseAllIdList) %><%# CBBS_User.Browser == BrowserType.IE ? "" : CBBS_TopicsAndReplies.OutputReplyAdminOptions(DataBinder.Eval(Container.DataItem, "PostID").ToString(), LoggedInUser.IsAdmin, TID, CBBSID) %></div></ItemTemplate>
<AlternatingItemTemplate><div style='margin-left:<%# CBBS_User.Browser == BrowserType.IE ? 0 : 16 * (int)DataBinder.Eval(Container.DataItem, "Depth") %>px'><%# CBBS_TopicsAndReplies.OutputMessage((RepeaterItem)Container, CBBS_User.Browser, RowType.Even, MessageType.Reply, CBBSID, LoggedInUser.IsAdmin, ref ExpandCollapseAllIdList) %><%# CBBS_User.Browser == BrowserType.IE ? "" : CBBS_TopicsAndReplies.OutputReplyAdminOptions(DataBinder.Eval(Container.DataItem, "PostID").ToString(), LoggedInUser.IsAdmin, TID, CBBSID) %></div></AlternatingItemTemplate>
</asp:Repeater>
<asp:PlaceHolder ID="plcNoReplies" runat="server"><p>There are no replies yet.</p></asp:PlaceHolder>
