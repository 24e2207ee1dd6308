<%@ Page Language="C#" Inherits="IxveTix.cbbs_admin.addevent" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="nav" Src="nav.ascx" %>
<html>
<head><title>Event</title><script type="text/javascript" src="../cbbs.js"></script></head>
<body>
<form id="frmAddEvent" runat="server">
<cbbs:nav id="Navigation" runat="server" SelectedPage="AddEvent" />
<h2><asp:Label id="lblHeaderAddNew" runat="server" Text="Add event" /><asp:Label id="lblHeaderEdit" runat="server" Text="Edit event" Visible="false" /></h2>
<table>
<tr><th colspan="2"><asp:Label id="lblTableHeaderAddNew" runat="server" Text="New event details" /><asp:Label id="lblTableHeaderEdit" runat="server" Text="Event details" Visible="false" /></th></tr>
<tr><td><asp:Label id="lblTitle" runat="server" Text="Title" /></td><td><asp:TextBox id="txtTitle" runat="server" MaxLength="200" Columns="50" />
 <asp:RequiredFieldValidator id="rqfldTitle" runat="server" ControlToValidate="txtTitle" ErrorMessage="Please enter a title" /></td></tr>
<tr><td><asp:Label id="lblEventCategory" runat="server" Text="Category" /></td><td><asp:DropDownList id="ddlEventCategory" runat="server" /></td></tr>
<tr><td><asp:Label id="lblDescription" runat="server" Text="Description" /></td><td><asp:TextBox id="txtDescription" runat="server" TextMode="MultiLine" Rows="6" Columns="50" /> <a href="javascript:popupwindow('htmleditor','htmleditor.aspx?formfield=txtDescription','700','550')">HTML editor</a></td></tr>
<tr><td><asp:Label id="lblVenue" runat="server" Text="Venue" /></td><td><asp:TextBox id="txtVenue" runat="server" MaxLength="100" Columns="50" /></td></tr>
<tr><td><asp:Label id="lblDate" runat="server" Text="Date" /></td><td><asp:Calendar id="cldDate" runat="server" /></td></tr>
<tr><td><asp:Label id="lblTime" runat="server" Text="Time" /></td><td><asp:TextBox id="txtTime" runat="server" MaxLength="5" Columns="5" /> <asp:Label id="lblTimeFormat" runat="server" Text="(hh:mm, 24 hour; leave empty for no time)" />
 <asp:RegularExpressionValidator id="regexTime" runat="server" ControlToValidate="txtTime" ValidationExpression="\s*([01]?[0-9]|2[0-3]):[0-5]?[0-9]\s*" ErrorMessage="Please enter the time as hh:mm" /></td></tr>
<tr><td><asp:Label id="lblContactName" runat="server" Text="Contact name" /></td><td><asp:TextBox id="txtContactName" runat="server" MaxLength="100" /></td></tr>
<tr><td><asp:Label id="lblContactEmail" runat="server" Text="Contact email" /></td><td><asp:TextBox id="txtContactEmail" runat="server" MaxLength="100" /></td></tr>
<tr><td><asp:Label id="lblContactPhone" runat="server" Text="Contact phone" /></td><td><asp:TextBox id="txtContactPhone" runat="server" MaxLength="100" /></td></tr>
<tr><td></td><td><asp:Button id="btnAddNew" runat="server" Text="Add Event" /></td></tr>
</table>
</form>
</body>
</html>
