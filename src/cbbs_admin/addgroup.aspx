<%@ Page Language="C#" Inherits="IxveTix.cbbs_admin.addgroup" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="adminnav" Src="nav.ascx" %>
<html>
<head><title>Administration: group</title></head>
<body>
<form id="frmAddGroup" runat="server">
<cbbs:adminnav ID="Navigation" runat="server" />
<h2><asp:Label ID="lblHeaderAddNew" runat="server">Add a group</asp:Label><asp:Label ID="lblHeaderEdit" runat="server" Visible="false">Edit a group</asp:Label></h2>
<table cellpadding="4" cellspacing="0" border="0">
<tr><th colspan="2"><asp:Label ID="lblTableHeaderAddNew" runat="server">New group</asp:Label><asp:Label ID="lblTableHeaderEdit" runat="server" Visible="false">Group details</asp:Label></th></tr>
<tr><td><asp:Label ID="lblTitle" runat="server" AssociatedControlID="txtTitle">Title:</asp:Label></td>
<td><asp:TextBox ID="txtTitle" runat="server" MaxLength="200" Columns="50" />
<asp:RequiredFieldValidator ID="rqfldTitle" runat="server" ControlToValidate="txtTitle" ErrorMessage="Please enter a title." Display="Dynamic" /></td></tr>
<tr><td></td><td><asp:Button ID="btnAddNew" runat="server" Text="Add Group" /></td></tr>
</table>
</form>
</body>
</html>
