<%@ Page Language="C#" Inherits="IxveTix.cbbs_admin.emailsubscribers" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="adminnav" Src="nav.ascx" %>
<html>
<head><title>Administration: mail the users</title></head>
<body>
<form id="frmEmail" runat="server">
<cbbs:adminnav ID="Navigation" runat="server" SelectedPage="users" />
<h2><asp:Label ID="lblTableHeaderEdit" runat="server">Mail the users</asp:Label></h2>
<p><asp:Label ID="lblError" runat="server" Visible="false" /><asp:Label ID="lblStatus" runat="server" Visible="false" /></p>
<table cellpadding="4" cellspacing="0" border="0">
<tr><td><asp:Label ID="lblTo" runat="server">To:</asp:Label></td>
<td><asp:DropDownList ID="ddlRecipients" runat="server">
<asp:ListItem Value="1">Mailing list subscribers</asp:ListItem>
<asp:ListItem Value="2">All users</asp:ListItem>
<asp:ListItem Value="3">Administrators</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td><asp:Label ID="lblFrom" runat="server">From:</asp:Label></td>
<td><asp:TextBox ID="txtEmailFrom" runat="server" Columns="40" />
<asp:RequiredFieldValidator ID="rqfldFrom" runat="server" ControlToValidate="txtEmailFrom" ErrorMessage="Please enter the sender's address." Display="Dynamic" />
<asp:RegularExpressionValidator ID="reValidEmail" runat="server" ControlToValidate="txtEmailFrom" ValidationExpression="[^@\s]+@[^@\s]+" ErrorMessage="Please enter a valid address." Display="Dynamic" /></td></tr>
<tr><td><asp:Label ID="lblTitle" runat="server">Subject:</asp:Label></td>
<td><asp:TextBox ID="txtSubject" runat="server" Columns="50" />
<asp:RequiredFieldValidator ID="rqfldTitle" runat="server" ControlToValidate="txtSubject" ErrorMessage="Please enter a subject." Display="Dynamic" /></td></tr>
<tr><td><asp:Label ID="lblMessage" runat="server">Message:</asp:Label></td>
<td><asp:TextBox ID="txtMessage" runat="server" TextMode="MultiLine" Rows="10" Columns="60" />
<asp:RequiredFieldValidator ID="rqfldMessage" runat="server" ControlToValidate="txtMessage" ErrorMessage="Please enter a message." Display="Dynamic" /></td></tr>
<tr><td></td><td><asp:CheckBox ID="chkHtml" runat="server" Text="The message is HTML" /></td></tr>
<tr><td></td><td><asp:Button ID="btnAddUser" runat="server" Text="Send" />
<asp:Button ID="btnDelete" runat="server" Text="Delete" Visible="false" CausesValidation="false" /></td></tr>
</table>
</form>
</body>
</html>
