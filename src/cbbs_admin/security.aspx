<%@ Page Language="C#" Inherits="IxveTix.cbbs_admin.security" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="adminnav" Src="nav.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="loggedinas" Src="../loggedinas.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="searchbox" Src="../searchbox.ascx" %>
<html>
<head><title>Administration: group security</title><script type="text/javascript" src="../cbbs.js"></script></head>
<body>
<form id="frmSecurity" runat="server">
<cbbs:adminnav ID="Navigation" runat="server" SelectedPage="editexisting" />
<cbbs:loggedinas ID="LoggedInAs" runat="server" />
<h2>Members of group: <asp:Label ID="lblGroupName" runat="server" /><asp:Label ID="lblGroupId" runat="server" Visible="false" /></h2>
<p><asp:Label ID="lblStatus" runat="server" Visible="false" /></p>
<p><asp:Image ID="Image1" runat="server" ImageUrl="images/btnadduser.gif" AlternateText="" />
<asp:HyperLink ID="lnkAddUser" runat="server">Add a user to this group</asp:HyperLink></p>
<p>A group with members is private: only its members see and use its forums, with the rights ticked below.</p>
<cbbs:searchbox ID="SearchBox" runat="server" />
<asp:Label ID="lblNoRecords" runat="server" Visible="false" />
<asp:DataGrid ID="dgGroupSecurity" runat="server" EnableViewState="false" AutoGenerateColumns="false" CellPadding="4">
<Columns>
<asp:TemplateColumn HeaderText="Username"><ItemTemplate><%# Server.HtmlEncode(DataBinder.Eval(Container.DataItem, "Username").ToString()) %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Name"><ItemTemplate><%# Server.HtmlEncode(DataBinder.Eval(Container.DataItem, "Name").ToString()) %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="View forums"><ItemTemplate><a href='security.aspx?gid=<%# GroupId %>&amp;groupname=<%# Server.UrlEncode(Request.QueryString["groupname"]) %>&amp;key=<%# Key %>&amp;sid=<%# DataBinder.Eval(Container.DataItem, "SecurityId") %>&amp;right=ViewForum' title='toggle ViewForum'><%# (bool)DataBinder.Eval(Container.DataItem, "ViewForum") ? "Yes" : "No" %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Post topics"><ItemTemplate><a href='security.aspx?gid=<%# GroupId %>&amp;groupname=<%# Server.UrlEncode(Request.QueryString["groupname"]) %>&amp;key=<%# Key %>&amp;sid=<%# DataBinder.Eval(Container.DataItem, "SecurityId") %>&amp;right=PostTopic' title='toggle PostTopic'><%# (bool)DataBinder.Eval(Container.DataItem, "PostTopic") ? "Yes" : "No" %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Post replies"><ItemTemplate><a href='security.aspx?gid=<%# GroupId %>&amp;groupname=<%# Server.UrlEncode(Request.QueryString["groupname"]) %>&amp;key=<%# Key %>&amp;sid=<%# DataBinder.Eval(Container.DataItem, "SecurityId") %>&amp;right=PostReply' title='toggle PostReply'><%# (bool)DataBinder.Eval(Container.DataItem, "PostReply") ? "Yes" : "No" %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Upload files"><ItemTemplate><a href='security.aspx?gid=<%# GroupId %>&amp;groupname=<%# Server.UrlEncode(Request.QueryString["groupname"]) %>&amp;key=<%# Key %>&amp;sid=<%# DataBinder.Eval(Container.DataItem, "SecurityId") %>&amp;right=Upload' title='toggle Upload'><%# (bool)DataBinder.Eval(Container.DataItem, "Upload") ? "Yes" : "No" %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Add resources"><ItemTemplate><a href='security.aspx?gid=<%# GroupId %>&amp;groupname=<%# Server.UrlEncode(Request.QueryString["groupname"]) %>&amp;key=<%# Key %>&amp;sid=<%# DataBinder.Eval(Container.DataItem, "SecurityId") %>&amp;right=AddResource' title='toggle AddResource'><%# (bool)DataBinder.Eval(Container.DataItem, "AddResource") ? "Yes" : "No" %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Revoke"><ItemTemplate><a href='security.aspx?gid=<%# GroupId %>&amp;groupname=<%# Server.UrlEncode(Request.QueryString["groupname"]) %>&amp;key=<%# Key %>&amp;revoke=<%# DataBinder.Eval(Container.DataItem, "SecurityId") %>' onclick="return confirm('Remove this user from the group?');">Revoke</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
