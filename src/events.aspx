<%@ Page Language="C#" Inherits="IxveTix.eventdetailspage" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="header" Src="header.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="footer" Src="footer.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="eventslist" Src="eventslist.ascx" %>
<html><head><title id="PageTitle" runat="server">Events</title></head>
<body><form id="Form1" runat="server">
<cbbs:header id="Header" runat="server" />
<p><a href="default.aspx">Home</a> &gt; Events</p>
<cbbs:eventslist id="EventsList" runat="server" />
<cbbs:footer id="Footer" runat="server" />
</form></body></html>
