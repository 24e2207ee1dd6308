<%@ Control Language="C#" Inherits="IxveTix.__pager" AutoEventWireup="false" %>
<asp:Panel ID="pnlPager" runat="server">
<asp:Button ID="btnPreviousPage" runat="server" Text="Previous" CausesValidation="false" />
<asp:Label ID="lblPageText" runat="server" Text="Page" />
<asp:DropDownList ID="ddlCurrentPage" runat="server" AutoPostBack="true" />
<asp:Label ID="lblOfText" runat="server" Text="of" />
<asp:Label ID="lblTotalPages" runat="server" />
<asp:Button ID="btnNextPage" runat="server" Text="Next" CausesValidation="false" />
</asp:Panel>
