<%@ Control Language="C#" Inherits="IxveTix.footer" AutoEventWireup="false" %>
<p><asp:Label id="lblCredit" runat="server" /></p>
