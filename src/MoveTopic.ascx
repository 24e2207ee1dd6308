<%@ Control Language="C#" Inherits="IxveTix.movetopic" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="navigation" Src="navigation.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="actions" Src="actions.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="loggedinas" Src="loggedinas.ascx" %>
<cbbs:loggedinas ID="LoggedInAs" runat="server" />
<cbbs:actions ID="Actions" runat="server" />
<cbbs:navigation ID="Navigation" runat="server" />
<asp:Panel ID="pnlMove" runat="server">
<p><asp:Label ID="lblForum" runat="server" Text="Move this topic to:" />
<asp:DropDownList ID="ddlForumList" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="ddlForumList" ErrorMessage="Choose a forum" Display="Dynamic" />
<asp:Button ID="btnMoveTopic" runat="server" Text="Move topic" /></p>
</asp:Panel>
<asp:Panel ID="pnlMoved" runat="server" Visible="false"><p>The topic has been moved.</p></asp:Panel>
<asp:Label ID="lblError" runat="server" Visible="false" Text="The topic could not be moved." />
