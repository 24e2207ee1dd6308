<%@ Control Language="C#" Inherits="IxveTix.eventdetails" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="navigation" Src="navigation.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="actions" Src="actions.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="loggedinas" Src="loggedinas.ascx" %>
<cbbs:navigation id="NavigationControl" runat="server" />
<cbbs:actions id="ActionsControl" runat="server" />
<cbbs:loggedinas id="LoggedInAsControl" runat="server" />
<h3><asp:Label id="lblEventCategory" runat="server" /><asp:Label id="lblEventHeader" runat="server" /></h3>
<p><asp:Label id="lblEventDate" runat="server" /></p>
<p><asp:Label id="lblEventVenue" runat="server">Venue: </asp:Label></p>
<p><asp:Label id="lblEventDetails" runat="server" /></p>
<asp:Panel id="pnlContact" runat="server">
<asp:Label id="lblEventContact" runat="server">Contact:</asp:Label><br>
<asp:Label id="lblEventContactName" runat="server" />
<asp:Label id="lblEventContactEmail" runat="server" />
<asp:Label id="lblEventContactTel" runat="server" />
</asp:Panel>
