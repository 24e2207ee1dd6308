<%@ Control Language="C#" Inherits="IxveTix.post" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="setsections" Src="setsections.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="navigation" Src="navigation.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="actions" Src="actions.ascx" %>
<%@ Register TagPrefix="cbbs" TagName="loggedinas" Src="loggedinas.ascx" %>
<cbbs:loggedinas id="LoggedInAs" runat="server" />
<cbbs:navigation id="Navigation" runat="server" />
<cbbs:actions id="Actions" runat="server" />
<table>
<asp:PlaceHolder id="plcSection" runat="server">
<tr><td><asp:Label id="lblSection" runat="server" Text="Section" /></td><td><cbbs:setsections id="SetSections" runat="server" FirstItemInList="Choose a section" /></td></tr>
</asp:PlaceHolder>
<asp:PlaceHolder id="plcTitle" runat="server">
<tr><td><asp:Label id="lblTitle" runat="server" Text="Title" /></td><td><asp:TextBox id="txtTitle" runat="server" MaxLength="100" Columns="50" />
<asp:RequiredFieldValidator id="rqfldTopicTitle" runat="server" ControlToValidate="txtTitle" Display="Dynamic" ErrorMessage="Please enter a title." /></td></tr>
</asp:PlaceHolder>
<tr id="trName" runat="server"><td><asp:Label id="lblName" runat="server" Text="Name" /></td><td><asp:TextBox id="txtAuthor" runat="server" MaxLength="100" />
<asp:RequiredFieldValidator id="rqfldName" runat="server" ControlToValidate="txtAuthor" Display="Dynamic" ErrorMessage="Please enter your name." /></td></tr>
<tr id="trEmail" runat="server"><td><asp:Label id="lblEmailAddress" runat="server" Text="E-mail" /></td><td><asp:TextBox id="txtAuthorEmail" runat="server" MaxLength="100" />
<asp:RequiredFieldValidator id="rqEmail" runat="server" ControlToValidate="txtAuthorEmail" Display="Dynamic" ErrorMessage="Please enter your e-mail address." />
<asp:RegularExpressionValidator id="regvldEmail" runat="server" ControlToValidate="txtAuthorEmail" Display="Dynamic" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="Please enter a valid e-mail address." /></td></tr>
<tr id="trAuthor" runat="server"><td><asp:Label id="lblAuthorLabel" runat="server" Text="Author" /></td><td><asp:Label id="lblAuthor" runat="server" /></td></tr>
<asp:PlaceHolder id="plcAnon" runat="server">
<tr><td><asp:Label id="lblAnon" runat="server" Text="Anonymous" /></td><td><asp:CheckBox id="chkAnon" runat="server" Text="Hide my name" /></td></tr>
</asp:PlaceHolder>
<tr><td><asp:Label id="lblMessage" runat="server" Text="Message" /><br /><asp:HyperLink id="lnkMessageFormat" runat="server" Text="Formatting" /><br /><asp:HyperLink id="lnkSign" runat="server" Text="Add signature" Visible="false" /></td>
<td><asp:TextBox id="txtMessage" runat="server" TextMode="MultiLine" Rows="12" Columns="60" />
<asp:RequiredFieldValidator id="rqfldMessage" runat="server" ControlToValidate="txtMessage" Display="Dynamic" ErrorMessage="Please enter a message." /></td></tr>
<asp:PlaceHolder id="plcAttachment" runat="server">
<tr><td><asp:Label id="lblAttachment" runat="server" Text="Attachments" /></td><td><asp:HyperLink id="lnkAttach" runat="server" Text="Attach files" />
<asp:Image id="imgAttachments" runat="server" ImageUrl="cbbs_images/attach.gif" AlternateText="Attached files:" /> <asp:Label id="lblAttachmentCount" runat="server" Text="0" /><asp:Label id="lblAttachmentsId" runat="server" /></td></tr>
</asp:PlaceHolder>
<asp:PlaceHolder id="plcRules" runat="server">
<tr><td><asp:Label id="lblRules" runat="server" Text="Rules" /></td><td><asp:HyperLink id="lnkRules" runat="server" Text="Read the rules" /> <asp:CheckBox id="chkRules" runat="server" Text="I agree to the rules" /></td></tr>
</asp:PlaceHolder>
<asp:PlaceHolder id="plcSubscribe" runat="server">
<tr><td><asp:Label id="lblSubscribe" runat="server" Text="Subscribe" /></td><td><asp:CheckBox id="chkSubscribe" runat="server" Text="Mail me the replies" /></td></tr>
</asp:PlaceHolder>
<tr><td></td><td><asp:Button id="btnPost" runat="server" Text="Post" /></td></tr>
</table>
