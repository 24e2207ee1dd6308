<%@ Control Language="C#" Inherits="IxveTix.__searchbox" AutoEventWireup="false" %>
<asp:Panel ID="pnlSearchControl" runat="server" DefaultButton="btnSearch">
<asp:Label ID="lblSearchPrompt" runat="server" Text="Search:" />
<asp:TextBox ID="txtSearchCriteria" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="Search" ValidationGroup="search" />
<asp:RequiredFieldValidator ID="vldSearchCriteria" runat="server" ControlToValidate="txtSearchCriteria" ValidationGroup="search" ErrorMessage="Enter something to search for" Display="Dynamic" />
</asp:Panel>
<asp:Panel ID="pnlSearchCriteria" runat="server">
<asp:Label ID="lblSearch" runat="server" Text="Searching for" />
<asp:Label ID="lblSearchCriteria" runat="server" />
<asp:Button ID="btnClearSearh" runat="server" Text="Clear search" CausesValidation="false" />
</asp:Panel>
