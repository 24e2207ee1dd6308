<%@ Control Language="C#" Inherits="IxveTix.__actions" AutoEventWireup="false" %>
<p>
<asp:HyperLink id="lnkRegister" runat="server"><asp:Image id="imgRegister" runat="server" ImageUrl="~/cbbs_images/register.gif" AlternateText="Register" /></asp:HyperLink>
<asp:HyperLink id="lnkLogin" runat="server"><asp:Image id="imgLogin" runat="server" ImageUrl="~/cbbs_images/login.gif" AlternateText="Login" /></asp:HyperLink>
<asp:HyperLink id="lnkEditProfile" runat="server"><asp:Image id="imgEditProfile" runat="server" ImageUrl="~/cbbs_images/editprofile.gif" AlternateText="Edit profile" /></asp:HyperLink>
<asp:HyperLink id="lnkLogout" runat="server"><asp:Image id="imgLogout" runat="server" ImageUrl="~/cbbs_images/logout.gif" AlternateText="Logout" /></asp:HyperLink>
<asp:HyperLink id="lnkAdmin" runat="server"><asp:Image id="imgAdmin" runat="server" ImageUrl="~/cbbs_images/admin.gif" AlternateText="Admin" /></asp:HyperLink>
</p>
