<%@ Page Language="C#" Inherits="IxveTix.profile" AutoEventWireup="false" %>
<html><head><title>Profile</title></head>
<body><form id="Form1" runat="server">
<asp:Label id="lblMissing" runat="server" Visible="false">Not given</asp:Label>
<h3><asp:Image id="imgUserProfile" runat="server" ImageUrl="cbbs_images/profile.gif" AlternateText="Profile" /> <asp:Label id="lblProfileHeader" runat="server">Profile of </asp:Label></h3>
<table>
<tr><td>Name</td><td><asp:Label id="lblName" runat="server" /></td></tr>
<tr><td>E-mail</td><td><asp:HyperLink id="lnkEmail" runat="server" /></td></tr>
<tr><td>Website</td><td><asp:HyperLink id="lnkWebsite" runat="server" Target="_blank" /></td></tr>
<tr><td>Posts</td><td><asp:Label id="lblPosts" runat="server" /></td></tr>
<tr><td>Member since</td><td><asp:Label id="lblMemberSince" runat="server" /></td></tr>
<asp:PlaceHolder id="plcExtendedDetails" runat="server">
<tr><td>Address</td><td><asp:Label id="lblAddress" runat="server" /></td></tr>
<tr><td>Telephone</td><td><asp:Label id="lblPhoneNumber" runat="server" /></td></tr>
<tr><td>Job title</td><td><asp:Label id="lblJobTitle" runat="server" /></td></tr>
<tr><td>Place of work</td><td><asp:Label id="lblPlaceOfWork" runat="server" /></td></tr>
<tr><td>Interests</td><td><asp:Label id="lblInterests" runat="server" /></td></tr>
<tr><td>Other</td><td><asp:Label id="lblOther" runat="server" /></td></tr>
</asp:PlaceHolder>
</table>
<p><a href="javascript:window.close()">Close</a></p>
</form></body></html>
