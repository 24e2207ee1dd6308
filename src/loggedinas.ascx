<%@ Control Language="C#" Inherits="IxveTix.__loggedinas" AutoEventWireup="false" %>
<p><asp:Label id="lblLoggedInAs" runat="server" Text="Logged in as %username%" /></p>
