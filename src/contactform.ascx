<%@ Control Language="C#" Inherits="IxveTix.contactform" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="navigation" Src="navigation.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="actions" Src="actions.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="loggedinas" Src="loggedinas.ascx" %>
<cbbs:navigation id="Navigation" runat="server" />
<cbbs:actions id="Actions" runat="server" />
<cbbs:loggedinas id="LoggedInAs" runat="server" />
<asp:Label id="lblSuccess" runat="server" Visible="false">Thank you: your message has been sent.</asp:Label>
<asp:Label id="lblFailed" runat="server" Visible="false" ForeColor="Red">Sorry, your message could not be sent: please try again later.</asp:Label>
<table id="tblContact" runat="server">
<tr><td>Forename</td><td><asp:TextBox id="txtForename" runat="server" />
<asp:RequiredFieldValidator id="rqfldName" runat="server" ControlToValidate="txtForename" Display="Dynamic" ErrorMessage="Enter your name" /></td></tr>
<tr><td>Surname</td><td><asp:TextBox id="txtSurname" runat="server" /></td></tr>
<tr><td>Company</td><td><asp:TextBox id="txtCompany" runat="server" /></td></tr>
<tr><td>Address</td><td><asp:TextBox id="txtAddress1" runat="server" /><br><asp:TextBox id="txtAddress2" runat="server" /><br><asp:TextBox id="txtAddress3" runat="server" /></td></tr>
<tr><td>Town</td><td><asp:TextBox id="txtTown" runat="server" /></td></tr>
<tr><td>County</td><td><asp:TextBox id="txtCounty" runat="server" /></td></tr>
<tr><td>Postcode</td><td><asp:TextBox id="txtPostcode" runat="server" /></td></tr>
<tr><td>Country</td><td><asp:DropDownList id="ddlCountry" runat="server">
<asp:ListItem>United Kingdom</asp:ListItem><asp:ListItem>Ireland</asp:ListItem><asp:ListItem>United States</asp:ListItem><asp:ListItem>Other</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td>E-mail</td><td><asp:TextBox id="txtEmail" runat="server" />
<asp:RequiredFieldValidator id="rqfldEmail" runat="server" ControlToValidate="txtEmail" Display="Dynamic" ErrorMessage="Enter your e-mail address" />
<asp:RegularExpressionValidator id="regexValidEmail" runat="server" ControlToValidate="txtEmail" Display="Dynamic" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="Enter a valid e-mail address" /></td></tr>
<tr><td>Phone</td><td><asp:TextBox id="txtPhone" runat="server" /></td></tr>
<tr><td>Fax</td><td><asp:TextBox id="txtFax" runat="server" /></td></tr>
<tr><td>Details</td><td><asp:TextBox id="txtDetails" runat="server" TextMode="MultiLine" Rows="6" Columns="50" /></td></tr>
<tr><td></td><td><asp:Button id="btnSubmit" runat="server" Text="Send" /></td></tr>
</table>
