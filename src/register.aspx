<%@ Page Language="C#" Inherits="IxveTix.register" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="header" Src="header.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="footer" Src="footer.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="registeruser" Src="registeruser.ascx" %>
<html><head><title>Register</title></head>
<body><form id="Form1" runat="server">
<cbbs:header id="Header" runat="server" />
<cbbs:registeruser id="wucRegister" runat="server" />
<cbbs:footer id="Footer" runat="server" />
</form></body></html>
