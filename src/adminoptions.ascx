<%@ Control Language="C#" Inherits="IxveTix.__adminoptions" AutoEventWireup="false" %>
<asp:HyperLink ID="lnkEditTopic" runat="server" Text="Edit topic" />
<asp:HyperLink ID="lnkMoveTopic" runat="server" Text="Move topic" />
<asp:HyperLink ID="lnkDelTopic" runat="server" Text="Delete topic" onclick="return confirmDelete();" />
