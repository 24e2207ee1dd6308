<%@ Control Language="C#" Inherits="IxveTix.__setsections" AutoEventWireup="false" %>
<asp:DropDownList ID="ddlSetSections" runat="server" />
<asp:RequiredFieldValidator ID="rqfldSection" runat="server" ControlToValidate="ddlSetSections" Enabled="false" ErrorMessage="Choose a section" Display="Dynamic" />
