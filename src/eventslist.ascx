<%@ Control Language="C#" Inherits="IxveTix.__eventslist" AutoEventWireup="false" %>
<asp:Panel id="pnlFilter" runat="server">
<asp:Label id="lblCategory" runat="server">Category</asp:Label> <asp:DropDownList id="ddlEventCats" runat="server" AutoPostBack="true" />
<asp:Label id="lblMonth" runat="server">Month</asp:Label> <asp:DropDownList id="ddlMonth" runat="server" AutoPostBack="true" />
<asp:Label id="lblYear" runat="server">Year</asp:Label> <asp:DropDownList id="ddlYear" runat="server" AutoPostBack="true" />
</asp:Panel>
<h3><asp:Label id="lblCurrentMonthYear" runat="server" /></h3>
<table>
<asp:Repeater id="rptEventList" runat="server"><ItemTemplate><%# OutputEvents(Container) %></ItemTemplate></asp:Repeater>
</table>
<asp:Panel id="pnlNoEvents" runat="server">No events this month.</asp:Panel>
<asp:Button id="btnDelete" runat="server" Text="Delete selected" />
