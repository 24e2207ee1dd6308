<%@ Page Language="C#" Inherits="IxveTix.editprofile" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="header" Src="header.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="footer" Src="footer.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="registeruser" Src="registeruser.ascx" %>
<html><head><title>Edit profile</title></head>
<body><form id="Form1" runat="server">
<cbbs:header id="Header" runat="server" />
<cbbs:registeruser id="wucRegister" runat="server" Edit="true" />
<cbbs:footer id="Footer" runat="server" />
</form></body></html>
