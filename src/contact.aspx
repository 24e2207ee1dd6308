<%@ Page Language="C#" Inherits="IxveTix.contact" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="header" Src="header.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="footer" Src="footer.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="contactform" Src="contactform.ascx" %>
<html><head><title id="PageTitle" runat="server">Contact</title></head>
<body><form id="Form1" runat="server">
<cbbs:header id="Header" runat="server" />
<cbbs:contactform id="ContactForm" runat="server" />
<cbbs:footer id="Footer" runat="server" />
</form></body></html>
