<%@ Page Language="C#" Inherits="IxveTix.cbbs_admin.useradd" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="adminnav" Src="nav.ascx" %>
<html>
<head><title>Administration: user</title></head>
<body>
<form id="frmAddUser" runat="server">
<cbbs:adminnav ID="Navigation" runat="server" SelectedPage="users" />
<h2><asp:Label ID="lblAddNewUser" runat="server">Add a user</asp:Label><asp:Label ID="lblEditUser" runat="server" Visible="false">Edit a user</asp:Label></h2>
<p><asp:Label ID="lblError" runat="server" Visible="false" ForeColor="Red" /><asp:Label ID="lblStatus" runat="server" Visible="false" /></p>
<table cellpadding="4" cellspacing="0" border="0">
<tr><th colspan="2"><asp:Label ID="lblTableHeaderNew" runat="server">New user</asp:Label><asp:Label ID="lblTableHeaderEdit" runat="server" Visible="false">User details</asp:Label></th></tr>
<tr><td><asp:Label ID="lblUsernameCaption" runat="server">Username:</asp:Label></td>
<td><asp:Label ID="lblUsername" runat="server" /><asp:TextBox ID="txtUsername" runat="server" MaxLength="40" />
<asp:RequiredFieldValidator ID="rqfldUsername" runat="server" ControlToValidate="txtUsername" ErrorMessage="Please enter a username." Display="Dynamic" /></td></tr>
<tr><td><asp:Label ID="lblPassword" runat="server">Password:</asp:Label></td>
<td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" MaxLength="40" />
<asp:RequiredFieldValidator ID="rqfldPassword" runat="server" ControlToValidate="txtPassword" ErrorMessage="Please enter a password." Display="Dynamic" /></td></tr>
<tr><td><asp:Label ID="lblConfirmPassword" runat="server">Confirm password:</asp:Label></td>
<td><asp:TextBox ID="txtPasswordConfirm" runat="server" TextMode="Password" MaxLength="40" />
<asp:CompareValidator ID="cmpValidPassword" runat="server" ControlToValidate="txtPasswordConfirm" ControlToCompare="txtPassword" ErrorMessage="The passwords do not match." Display="Dynamic" /></td></tr>
<tr><td><asp:Label ID="lblName" runat="server">Name:</asp:Label></td>
<td><asp:TextBox ID="txtName" runat="server" MaxLength="200" />
<asp:RequiredFieldValidator ID="Requiredfieldvalidator1" runat="server" ControlToValidate="txtName" ErrorMessage="Please enter a name." Display="Dynamic" /></td></tr>
<tr><td><asp:Label ID="lblEmail" runat="server">Email:</asp:Label></td>
<td><asp:TextBox ID="txtEmail" runat="server" MaxLength="200" />
<asp:RequiredFieldValidator ID="rqfldEmail" runat="server" ControlToValidate="txtEmail" ErrorMessage="Please enter an email address." Display="Dynamic" />
<asp:RegularExpressionValidator ID="regexValidEmail" runat="server" ControlToValidate="txtEmail" ValidationExpression="[^@\s]+@[^@\s]+" ErrorMessage="Please enter a valid email address." Display="Dynamic" /></td></tr>
<tr><td><asp:Label ID="lblWebsite" runat="server">Website:</asp:Label></td>
<td><asp:TextBox ID="txtWebsite" runat="server" MaxLength="200" Text="http://" /></td></tr>
<tr><td><asp:Label ID="lblAddress" runat="server">Address:</asp:Label></td>
<td><asp:TextBox ID="txtAddress" runat="server" TextMode="MultiLine" Rows="3" /></td></tr>
<tr><td><asp:Label ID="lblPhone" runat="server">Telephone:</asp:Label></td>
<td><asp:TextBox ID="txtTel" runat="server" MaxLength="200" /></td></tr>
<tr><td><asp:Label ID="Label1" runat="server">Job title:</asp:Label></td>
<td><asp:TextBox ID="txtJobTitle" runat="server" MaxLength="200" /></td></tr>
<tr><td><asp:Label ID="Label2" runat="server">Place of work:</asp:Label></td>
<td><asp:TextBox ID="txtWorkPlace" runat="server" MaxLength="200" /></td></tr>
<tr><td><asp:Label ID="Label3" runat="server">Interests:</asp:Label></td>
<td><asp:TextBox ID="txtInterests" runat="server" TextMode="MultiLine" Rows="3" /></td></tr>
<tr><td><asp:Label ID="Label4" runat="server">Other:</asp:Label></td>
<td><asp:TextBox ID="txtOther" runat="server" TextMode="MultiLine" Rows="3" /></td></tr>
<tr><td><asp:Label ID="lblSig" runat="server">Signature:</asp:Label></td>
<td><asp:TextBox ID="txtSig" runat="server" TextMode="MultiLine" Rows="3" /></td></tr>
<tr><td colspan="2"><asp:Panel ID="pnlReferrer" runat="server"><asp:Label ID="lblReferrerLabel" runat="server">Referred by:</asp:Label> <asp:Label ID="lblReferrer" runat="server" /></asp:Panel></td></tr>
<tr><td></td><td><asp:CheckBox ID="chkMailing" runat="server" Text="On the mailing list" /></td></tr>
<tr><td></td><td><asp:CheckBox ID="chkIsAdmin" runat="server" Text="Administrator" /></td></tr>
<tr><td></td><td><asp:CheckBox ID="chkEmailDetails" runat="server" Text="Mail these details to the user" /></td></tr>
<tr><td></td><td><asp:Button ID="btnAddUser" runat="server" Text="Add User" />
<asp:Button ID="btnDelete" runat="server" Text="Delete" Visible="false" CausesValidation="false" /></td></tr>
</table>
</form>
</body>
</html>
