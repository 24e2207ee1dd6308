<%@ Control Language="C#" Inherits="IxveTix.header" AutoEventWireup="false" %>
<script type="text/javascript" src="<%= ResolveUrl("~/cbbs.js") %>"></script>
<h1><asp:Literal runat="server" Text="<%$ AppSettings:PageTitle %>" /></h1>
