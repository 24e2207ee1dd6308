<%@ Control Language="C#" Inherits="IxveTix.__attachmentfilter" AutoEventWireup="false" %>
<asp:Image ID="imgAttachment" runat="server" ImageUrl="cbbs_images/attach.gif" AlternateText="Attachments" />
<asp:CheckBox ID="chkOnlyWithFiles" runat="server" AutoPostBack="true" />
<asp:Label ID="lblOnlyWithFiles" runat="server" Text="Only topics with attachments" />
<asp:PlaceHolder ID="plcImageAttachments" runat="server">
<asp:Image ID="imgPicAttachment" runat="server" ImageUrl="cbbs_images/picinpost.gif" AlternateText="Image attachments" />
<asp:CheckBox ID="chkOnlyWithPicFiles" runat="server" AutoPostBack="true" />
<asp:Label ID="lblOnlyWithPicFiles" runat="server" Text="Only topics with image attachments" />
</asp:PlaceHolder>
