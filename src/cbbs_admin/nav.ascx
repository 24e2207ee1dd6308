<%@ Control Language="C#" Inherits="IxveTix.__adminnav" AutoEventWireup="false" %>
<input type="submit" disabled="disabled" style="display:none" /><%-- Enter in a field must not click the logout button below --%>
<table cellpadding="4" cellspacing="0" border="0" id="adminnav">
<tr>
<td id="tcEditExisting" runat="server"><asp:HyperLink ID="lnkEditExisting" runat="server" NavigateUrl="default.aspx">Forums &amp; groups</asp:HyperLink><asp:HyperLink ID="lnkEditExistingBBS" runat="server" NavigateUrl="default.aspx" Visible="false">Edit forums</asp:HyperLink></td>
<td id="tcAddNew" runat="server"><asp:HyperLink ID="lnkAddNew" runat="server" NavigateUrl="addnew.aspx">Add forum</asp:HyperLink></td>
<td id="tcAddGroup" runat="server"><asp:HyperLink ID="lnk" runat="server" NavigateUrl="addgroup.aspx">Add group</asp:HyperLink></td>
<td id="tcUserManagement" runat="server"><asp:HyperLink ID="lnkUsers" runat="server" NavigateUrl="userlist.aspx">Users</asp:HyperLink></td>
<td id="tcEditEvent" runat="server"><asp:HyperLink ID="lnkEvents" runat="server" NavigateUrl="events.aspx">Events</asp:HyperLink></td>
<td id="tcAddEvent" runat="server"><asp:HyperLink ID="lnkAddEvent" runat="server" NavigateUrl="addevent.aspx">Add event</asp:HyperLink></td>
<td id="tcEditEventCats" runat="server"><asp:HyperLink ID="Hyperlink1" runat="server" NavigateUrl="eventCats.aspx">Event categories</asp:HyperLink></td>
<td id="tcReferrers" runat="server"><asp:HyperLink ID="lnkReferrers" runat="server" NavigateUrl="referrers.aspx">Referrers</asp:HyperLink></td>
<td><asp:LinkButton ID="lnkForums" runat="server" CausesValidation="false">View the board</asp:LinkButton></td>
<td><asp:ImageButton ID="imgLogout" runat="server" ImageUrl="images/btnlogout.gif" AlternateText="Log out" CausesValidation="false" /></td>
</tr>
</table>
