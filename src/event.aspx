<%@ Page Language="C#" Inherits="IxveTix.eventdetailspage" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="header" Src="header.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="footer" Src="footer.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="eventdetails" Src="eventdetails.ascx" %>
<html><head><title id="PageTitle" runat="server">Event</title></head>
<body><form id="Form1" runat="server">
<cbbs:header id="Header" runat="server" />
<cbbs:eventdetails id="EventDetails" runat="server" />
<p><a href="events.aspx">All events</a></p>
<cbbs:footer id="Footer" runat="server" />
</form></body></html>
