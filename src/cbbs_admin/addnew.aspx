<%@ Page Language="C#" Inherits="IxveTix.cbbs_admin.addnew" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="adminnav" Src="nav.ascx" %>
<html>
<head><title>Administration: forum</title><script type="text/javascript" src="../cbbs.js"></script></head>
<body>
<form id="frmAddNew" runat="server">
<cbbs:adminnav ID="Navigation" runat="server" />
<h2><asp:Label ID="lblHeaderAddNew" runat="server">Add a forum</asp:Label><asp:Label ID="lblHeaderEdit" runat="server" Visible="false">Edit a forum</asp:Label></h2>
<p><asp:Label ID="lblStatus" runat="server" Visible="false" ForeColor="Red" /></p>
<asp:ValidationSummary ID="vldSummary" runat="server" />
<table id="tblAddNew" runat="server" cellpadding="4" cellspacing="0" border="0">
<tr><th colspan="2"><asp:Label ID="lblTableHeaderAddNew" runat="server">New forum</asp:Label><asp:Label ID="lblTableHeaderEdit" runat="server" Visible="false">Forum settings</asp:Label></th></tr>
<tr><td><asp:Label ID="Label2" runat="server">Group:</asp:Label></td>
<td><asp:DropDownList ID="ddlGroups" runat="server" />
<asp:RequiredFieldValidator ID="rqfldGroup" runat="server" ControlToValidate="ddlGroups" InitialValue="Please select" ErrorMessage="Please select a group." Display="Dynamic" /></td></tr>
<tr><td><asp:Label ID="lblTitle" runat="server">Title:</asp:Label></td>
<td><asp:TextBox ID="txtTitle" runat="server" MaxLength="600" Columns="50" />
<asp:RequiredFieldValidator ID="rqfldTitle" runat="server" ControlToValidate="txtTitle" ErrorMessage="Please enter a title." Display="Dynamic" /></td></tr>
<tr><td><asp:Label ID="lblDescription" runat="server">Description:</asp:Label></td>
<td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" Rows="3" Columns="50" /> <a href="javascript:popupwindow('htmleditor','htmleditor.aspx?formfield=txtDescription','700','550')">HTML editor</a></td></tr>
<tr><td><asp:Label ID="Label3" runat="server">Header:</asp:Label></td>
<td><asp:TextBox ID="txtHeader" runat="server" TextMode="MultiLine" Rows="3" Columns="50" /> <a href="javascript:popupwindow('htmleditor','htmleditor.aspx?formfield=txtHeader','700','550')">HTML editor</a></td></tr>
<tr><td><asp:Label ID="lblRules" runat="server">Rules:</asp:Label></td>
<td><asp:TextBox ID="txtRules" runat="server" TextMode="MultiLine" Rows="3" Columns="50" /> <a href="javascript:popupwindow('htmleditor','htmleditor.aspx?formfield=txtRules','700','550')">HTML editor</a></td></tr>
<tr><td><asp:Label ID="lblObscenities" runat="server">Obscenities (comma separated):</asp:Label></td>
<td><asp:TextBox ID="txtObscenities" runat="server" TextMode="MultiLine" Rows="2" Columns="50" /></td></tr>
<tr><td><asp:Label ID="lblTopicsPerPage" runat="server">Topics per page:</asp:Label></td>
<td><asp:TextBox ID="txtTopicsPerPage" runat="server" Columns="4" Text="20" />
<asp:RegularExpressionValidator ID="regexpTopicsPerPage" runat="server" ControlToValidate="txtTopicsPerPage" ValidationExpression="\d{1,4}" ErrorMessage="Topics per page must be a number." Display="Dynamic" /></td></tr>
<tr><td><asp:Label ID="lblSecurity" runat="server">Security:</asp:Label></td>
<td><asp:DropDownList ID="ddlSecurity" runat="server">
<asp:ListItem Value="0">Anyone may read and post</asp:ListItem>
<asp:ListItem Value="1">Log in to post</asp:ListItem>
<asp:ListItem Value="2">Log in to read and post</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td><asp:Label ID="lblThreaded" runat="server">Threaded replies:</asp:Label></td>
<td><asp:CheckBox ID="chkThreaded" runat="server" /></td></tr>
<tr><td><asp:Label ID="lblAllowAnon" runat="server">Allow anonymous posts:</asp:Label></td>
<td><asp:CheckBox ID="chkAllowAnon" runat="server" /></td></tr>
<tr><td><asp:Label ID="lblProperCase" runat="server">Proper-case names:</asp:Label></td>
<td><asp:CheckBox ID="chkProperCaseNames" runat="server" /></td></tr>
<tr><td><asp:Label ID="Label1" runat="server">Allow message formatting:</asp:Label></td>
<td><asp:CheckBox ID="chkMessageFormatting" runat="server" Checked="true" /></td></tr>
<tr><td><asp:Label ID="lblTopicCategories" runat="server">Sections:</asp:Label></td>
<td><asp:TextBox ID="txtFixedTopic" runat="server" MaxLength="100" />
<asp:Button ID="btnAddFixedTopic" runat="server" Text="Add section" CausesValidation="false" />
<asp:Panel ID="pnlTopicList" runat="server" Visible="false">
<asp:ListBox ID="lstCategories" runat="server" AutoPostBack="true" Rows="2" /><br />
<asp:Label ID="lblRemoveCat" runat="server">Click a section to remove it.</asp:Label>
</asp:Panel></td></tr>
<tr><td><asp:Label ID="lblAttachments" runat="server">Attachments:</asp:Label></td>
<td><asp:RadioButtonList ID="rdobtnUploads" runat="server">
<asp:ListItem Value="NONE" Selected="True">No attachments</asp:ListItem>
<asp:ListItem Value="ALLOW">Allow all files except the extensions listed</asp:ListItem>
<asp:ListItem Value="REJECT">Reject all files except the extensions listed</asp:ListItem>
</asp:RadioButtonList></td></tr>
<tr><td><asp:Label ID="lblExtensions" runat="server">File extensions (comma separated):</asp:Label></td>
<td><asp:TextBox ID="txtFileExt" runat="server" />
<asp:Button ID="btnAddExt" runat="server" Text="Add extensions" CausesValidation="false" />
<asp:Panel ID="pnlExtensions" runat="server" Visible="false">
<asp:ListBox ID="lstExtensions" runat="server" AutoPostBack="true" Rows="2" /><br />
<asp:Label ID="lblRemoveExt" runat="server">Click an extension to remove it.</asp:Label>
</asp:Panel></td></tr>
<tr><td><asp:Label ID="lblFileMaxSize" runat="server">Largest file (KB):</asp:Label></td>
<td><asp:TextBox ID="txtFileMaxSize" runat="server" Columns="8" /></td></tr>
<tr><td><asp:Label ID="lblNotify" runat="server">Notify addresses (comma separated):</asp:Label></td>
<td><asp:TextBox ID="txtNotifyAddressList" runat="server" Columns="50" />
<asp:Button ID="btnAddAddress" runat="server" Text="Add addresses" CausesValidation="false" />
<asp:Panel ID="pnlNotifyAddresses" runat="server" Visible="false">
<asp:ListBox ID="lstNotifyAddresses" runat="server" AutoPostBack="true" Rows="2" /><br />
<asp:Label ID="lblRemoveAddress" runat="server">Click an address to remove it.</asp:Label>
</asp:Panel></td></tr>
<tr><td></td><td><asp:Button ID="btnAddNew" runat="server" Text="Add Forum" /></td></tr>
</table>
</form>
</body>
</html>
