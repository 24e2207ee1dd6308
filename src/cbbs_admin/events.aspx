<%@ Page Language="C#" Inherits="IxveTix.cbbs_admin.events" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="nav" Src="nav.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="eventslist" Src="../eventslist.ascx" %>
<html>
<head><title>Events</title><script type="text/javascript" src="../cbbs.js"></script></head>
<body>
<form id="frmEvents" runat="server">
<cbbs:nav id="Navigation" runat="server" SelectedPage="EditEvent" />
<h2>Events</h2>
<p><a href="addevent.aspx">Add event</a> | <a href="eventCats.aspx">Event categories</a></p>
<cbbs:eventslist id="EventsList" runat="server" ForAdmin="true" />
</form>
</body>
</html>
