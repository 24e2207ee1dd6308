<%@ Page Language="C#" Inherits="IxveTix.passremind" AutoEventWireup="false" %>
<html><head><title>Password reminder</title></head>
<body><form id="Form1" runat="server">
<p>Enter your username and your password will be e-mailed to you.</p>
<asp:Label id="lblSuccess" runat="server" Visible="false">Your password has been e-mailed to you.</asp:Label>
<asp:Label id="lblError" runat="server" Visible="false" ForeColor="Red">No account has that username.</asp:Label>
<asp:Label id="lblErrorUnknown" runat="server" Visible="false" ForeColor="Red">Sorry, an error occurred: please try again.</asp:Label>
<p>Username <asp:TextBox id="txtUsername" runat="server" MaxLength="40" />
<asp:Button id="btnEmail" runat="server" Text="E-mail my password" /></p>
<p><a href="javascript:window.close()">Close</a></p>
</form></body></html>
