<%@ Control Language="C#" Inherits="IxveTix.__navigation" AutoEventWireup="false" %>
<p>
<asp:HyperLink id="hyplnkHome" runat="server" NavigateUrl="<%$ AppSettings:LnkHome %>" Text="Forum home" />
<asp:Label id="lblCommentBoardSpacer" runat="server" Visible="false" Text=" &gt; " />
<asp:HyperLink id="hyplnkForum" runat="server" Visible="false" />
<asp:Label id="lblTopicSpacer" runat="server" Visible="false" Text=" &gt; " />
<asp:HyperLink id="hyplnkTopic" runat="server" Visible="false" />
<asp:Label id="lblActionSpacer" runat="server" Visible="false" Text=" &gt; " />
<asp:HyperLink id="hyplnkAction" runat="server" Visible="false" />
<asp:Label id="lblCurrentLocSpacer" runat="server" Visible="false" Text=" &gt; " />
<asp:Label id="lblCurrentLocation" runat="server" />
</p>
