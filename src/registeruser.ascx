<%@ Control Language="C#" Inherits="IxveTix.registeruser" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="navigation" Src="navigation.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="actions" Src="actions.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="loggedinas" Src="loggedinas.ascx" %>
<cbbs:navigation id="Navigation" runat="server" />
<cbbs:actions id="Actions" runat="server" />
<cbbs:loggedinas id="LoggedInAs" runat="server" />
<asp:Label id="lblUserExistsError" runat="server" Visible="false" ForeColor="Red">An account with this username already exists: please pick another username.</asp:Label>
<asp:Label id="lblUnknownError" runat="server" Visible="false" ForeColor="Red">Sorry, an error occurred: please try again.</asp:Label>
<table>
<tr id="trNewUserNote" runat="server"><td colspan="2">Fill in the form to register. An activation code will be e-mailed to you; enter it the first time you log in.</td></tr>
<tr id="trEditProfileNote" runat="server"><td colspan="2">Change your details. If you change your e-mail address, a new activation code is e-mailed to you.</td></tr>
<tr><td>Username</td><td><asp:Label id="lblUsername" runat="server" /><asp:TextBox id="txtUsername" runat="server" MaxLength="40" />
<asp:RequiredFieldValidator id="rqfldUsername" runat="server" ControlToValidate="txtUsername" Display="Dynamic" ErrorMessage="Enter a username" /></td></tr>
<tr><td>Password</td><td><asp:TextBox id="txtPassword" runat="server" TextMode="Password" MaxLength="40" />
<asp:RequiredFieldValidator id="rqfldPassword" runat="server" ControlToValidate="txtPassword" Display="Dynamic" ErrorMessage="Enter a password" />
<asp:Label id="lblPasswordChange" runat="server" Visible="false">Leave blank to keep your current password.</asp:Label></td></tr>
<tr><td>Confirm password</td><td><asp:TextBox id="txtPasswordConfirm" runat="server" TextMode="Password" MaxLength="40" />
<asp:CompareValidator id="cmpValidPassword" runat="server" ControlToValidate="txtPassword" ControlToCompare="txtPasswordConfirm" Display="Dynamic" ErrorMessage="The passwords do not match" /></td></tr>
<tr><td>Name</td><td><asp:TextBox id="txtName" runat="server" MaxLength="200" />
<asp:RequiredFieldValidator id="rqfldName" runat="server" ControlToValidate="txtName" Display="Dynamic" ErrorMessage="Enter your name" /></td></tr>
<tr><td>E-mail</td><td><asp:TextBox id="txtEmail" runat="server" MaxLength="200" />
<asp:RequiredFieldValidator id="rqfldEmail" runat="server" ControlToValidate="txtEmail" Display="Dynamic" ErrorMessage="Enter your e-mail address" />
<asp:RegularExpressionValidator id="regexValidEmail" runat="server" ControlToValidate="txtEmail" Display="Dynamic" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="Enter a valid e-mail address" /></td></tr>
<tr><td>Website</td><td><asp:TextBox id="txtWebsite" runat="server" MaxLength="200" Text="http://" /></td></tr>
<tr><td>Signature</td><td><asp:TextBox id="txtSig" runat="server" TextMode="MultiLine" Rows="3" Columns="40" /><br>
<asp:TextBox id="txtSigCharsLeft" runat="server" Columns="4" ReadOnly="true" Text="500" /> characters left</td></tr>
<tr><td>Address</td><td><asp:TextBox id="txtAddress" runat="server" TextMode="MultiLine" Rows="3" Columns="40" /><br>
<asp:TextBox id="txtAddressCharsLeft" runat="server" Columns="4" ReadOnly="true" Text="500" /> characters left</td></tr>
<tr><td>Telephone</td><td><asp:TextBox id="txtTel" runat="server" MaxLength="200" /></td></tr>
<tr><td>Job title</td><td><asp:TextBox id="txtJobTitle" runat="server" MaxLength="200" /></td></tr>
<tr><td>Place of work</td><td><asp:TextBox id="txtWorkPlace" runat="server" MaxLength="200" /></td></tr>
<tr><td>Interests</td><td><asp:TextBox id="txtInterests" runat="server" TextMode="MultiLine" Rows="3" Columns="40" /><br>
<asp:TextBox id="txtInterestsCharsLeft" runat="server" Columns="4" ReadOnly="true" Text="1000" /> characters left</td></tr>
<tr><td>Other</td><td><asp:TextBox id="txtOther" runat="server" TextMode="MultiLine" Rows="3" Columns="40" /><br>
<asp:TextBox id="txtOtherCharsLeft" runat="server" Columns="4" ReadOnly="true" Text="1000" /> characters left</td></tr>
<tr><td></td><td><asp:CheckBox id="chkMailing" runat="server" Text="Join the mailing list" /></td></tr>
<tr><td></td><td><asp:Button id="btnSubmit" runat="server" Text="Register" /></td></tr>
</table>
