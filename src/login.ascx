<%@ Control Language="C#" Inherits="IxveTix.login" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="navigation" Src="navigation.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="actions" Src="actions.ascx" %>
<cbbs:navigation id="Navigation" runat="server" />
<cbbs:actions id="Actions" runat="server" />
<h2>Login</h2>
<p>
<asp:Label id="lblLoggedOut" runat="server" Visible="false" Text="You have been logged out." />
<asp:Label id="lblRead" runat="server" Visible="false" Text="Please log in to read the forum: " />
<asp:Label id="lblWrite" runat="server" Visible="false" Text="Please log in to post in the forum: " />
<asp:Label id="lblFirstLogin" runat="server" Visible="false" Text="This is your first login: enter the activation code sent to you by e-mail." />
<asp:Label id="lblIncorrectLogin" runat="server" Visible="false" ForeColor="Red" Text="Incorrect username or password." />
<asp:Label id="lblActivationCodeNotValid" runat="server" Visible="false" ForeColor="Red" Text="Your account is not activated: enter the valid activation code sent to you by e-mail." />
</p>
<table>
<tr>
<td><asp:Label id="lblUsername" runat="server" Text="Username:" /></td>
<td><asp:TextBox id="txtUsername" runat="server" />
<asp:RequiredFieldValidator id="rqfldUsername" runat="server" ControlToValidate="txtUsername" Display="Dynamic" ErrorMessage="Enter your username." /></td>
</tr>
<tr>
<td><asp:Label id="lblPassword" runat="server" Text="Password:" /></td>
<td><asp:TextBox id="txtPassword" runat="server" TextMode="Password" />
<asp:RequiredFieldValidator id="rqfldPassword" runat="server" ControlToValidate="txtPassword" Display="Dynamic" ErrorMessage="Enter your password." /></td>
</tr>
<tr id="trActivateSpacer" runat="server"><td colspan="2">&nbsp;</td></tr>
<tr id="trActivate" runat="server">
<td><asp:Label id="lblActivationCode" runat="server" Text="Activation code:" /></td>
<td><asp:TextBox id="txtActivationCode" runat="server" MaxLength="4" Columns="4" />
<asp:RequiredFieldValidator id="rqfldActivate" runat="server" ControlToValidate="txtActivationCode" Display="Dynamic" ErrorMessage="Enter your activation code." />
<asp:RangeValidator id="rngActCode" runat="server" ControlToValidate="txtActivationCode" Type="Integer" MinimumValue="1000" MaximumValue="9999" Display="Dynamic" ErrorMessage="The activation code is 4 digits." /></td>
</tr>
<tr>
<td></td>
<td><asp:CheckBox id="chkPersistLogin" runat="server" Text="Remember me" /></td>
</tr>
<tr>
<td></td>
<td><asp:Button id="btnLogin" runat="server" Text="Login" /></td>
</tr>
</table>
<p>
<asp:HyperLink id="lnkForgot" runat="server" Text="Forgotten your password?" /><br>
<asp:HyperLink id="lnkRegister" runat="server" Text="Register as a new user" />
</p>
