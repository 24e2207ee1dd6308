<%@ Page Language="C#" Inherits="IxveTix.cbbs_admin.usermanagement" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="adminnav" Src="nav.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="searchbox" Src="../searchbox.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="pager" Src="../pager.ascx" %>
<html>
<head><title>Administration: users</title><script type="text/javascript" src="../cbbs.js"></script></head>
<body>
<form id="frmUserList" runat="server">
<cbbs:adminnav ID="Navigation" runat="server" SelectedPage="users" />
<h2>Users</h2>
<p><asp:HyperLink ID="lnkAddNewUser" runat="server" NavigateUrl="adduser.aspx">Add a user</asp:HyperLink>
| <asp:HyperLink ID="lnkEmailSubscribers" runat="server" NavigateUrl="emailsubscribers.aspx">Mail the subscribers</asp:HyperLink></p>
<asp:Label ID="lblStatus" runat="server" Visible="false" />
<cbbs:searchbox ID="SearchBox" runat="server" />
<p><asp:CheckBox ID="chkAdminOnly" runat="server" AutoPostBack="true" Text="Administrators only" /></p>
<table cellpadding="4" cellspacing="0" border="1">
<tr>
<th><asp:LinkButton ID="lnkbtnUsername" runat="server" CausesValidation="false">Username</asp:LinkButton><asp:Image ID="imgUsername" runat="server" Visible="false" EnableViewState="false" AlternateText="sorted" /></th>
<th><asp:LinkButton ID="lnkbtnName" runat="server" CausesValidation="false">Name</asp:LinkButton><asp:Image ID="imgName" runat="server" Visible="false" EnableViewState="false" AlternateText="sorted" /></th>
<th><asp:LinkButton ID="lnkEmail" runat="server" CausesValidation="false">Email</asp:LinkButton><asp:Image ID="imgEmail" runat="server" Visible="false" EnableViewState="false" AlternateText="sorted" /></th>
<th><asp:LinkButton ID="lnkPosts" runat="server" CausesValidation="false">Posts</asp:LinkButton><asp:Image ID="imgPosts" runat="server" Visible="false" EnableViewState="false" AlternateText="sorted" /></th>
<th><asp:LinkButton ID="lnkbtnCreatedDate" runat="server" CausesValidation="false">Joined</asp:LinkButton><asp:Image ID="imgCreatedDate" runat="server" Visible="false" EnableViewState="false" AlternateText="sorted" /></th>
<th><input type="checkbox" id="chkDeleteAll" onclick="selectAllForDelete();" title="Select all" /></th></tr>
<asp:Repeater ID="rptUserList" runat="server" EnableViewState="false"><ItemTemplate><tr>
<td><%# OutputUsername((int)DataBinder.Eval(Container.DataItem, "UserID"), (string)DataBinder.Eval(Container.DataItem, "Username"), (bool)DataBinder.Eval(Container.DataItem, "IsAdmin")) %></td>
<td><%# Server.HtmlEncode(DataBinder.Eval(Container.DataItem, "Name").ToString()) %></td>
<td><%# Server.HtmlEncode(DataBinder.Eval(Container.DataItem, "Email").ToString()) %></td>
<td><%# DataBinder.Eval(Container.DataItem, "Posts") %></td>
<td><%# CBBS_Strings.OutputDateTime(DataBinder.Eval(Container.DataItem, "CreatedDate")) %></td>
<td><input type="checkbox" name="delete" value='<%# DataBinder.Eval(Container.DataItem, "UserID") %>' /></td>
</tr></ItemTemplate></asp:Repeater>
</table>
<cbbs:pager ID="Paging" runat="server" />
<p><asp:Button ID="btnDeleteUsers" runat="server" Text="Delete selected users" CausesValidation="false" />
<asp:Button ID="btnDelete" runat="server" Text="Delete" Visible="false" /></p>
</form>
</body>
</html>
