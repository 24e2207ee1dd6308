<%@ Page Language="C#" Inherits="IxveTix.attach" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="loggedinas" Src="loggedinas.ascx" %>
<html>
<head><title>Attachments</title><script type="text/javascript" src="cbbs.js"></script></head>
<body>
<form id="Form1" method="post" enctype="multipart/form-data" runat="server">
<cbbs:loggedinas id="LoggedInAs" runat="server" />
<asp:Panel id="pnlAllowed" runat="server"><asp:Label id="lblAllowedExtensions" runat="server" Text="Allowed file types:" /> <asp:Label id="lblAllowed" runat="server" /></asp:Panel>
<asp:Panel id="pnlRejected" runat="server"><asp:Label id="lblRejectedExtensions" runat="server" Text="Refused file types:" /> <asp:Label id="lblRejected" runat="server" /></asp:Panel>
<asp:Panel id="pnlMaxSize" runat="server"><asp:Label id="lblMaxSize" runat="server" Text="Largest file:" /> <asp:Label id="lblFileSize" runat="server" /></asp:Panel>
<asp:Label id="lblInvalidFile" runat="server" Visible="false" EnableViewState="false" Text="This file is not allowed on this forum (type or size)." />
<asp:Label id="lblAttach" runat="server" Visible="false" EnableViewState="false" Text="Please choose a file to attach." />
<table>
<tr><td><asp:Label id="lblFileName" runat="server" Text="File" /></td><td><input type="file" id="uploadFile" runat="server" /></td></tr>
<tr><td><asp:Label id="lblTitle" runat="server" Text="Title" /></td><td><asp:TextBox id="txtTitle" runat="server" MaxLength="200" /></td></tr>
<tr><td><asp:Label id="lblDescription" runat="server" Text="Description" /></td><td><asp:TextBox id="txtDescription" runat="server" TextMode="MultiLine" Rows="4" Columns="40" />
<asp:TextBox id="txtCharsLeft" runat="server" Text="500" Columns="3" ReadOnly="true" /> <asp:Label id="Label1" runat="server" Text="characters left" /></td></tr>
<asp:PlaceHolder id="plcAddResource" runat="server"><tr><td></td><td><asp:CheckBox id="chkArchive" runat="server" Text="Include in the resource archive" /></td></tr></asp:PlaceHolder>
<tr><td></td><td><asp:Button id="btnAttach" runat="server" Text="Attach" /></td></tr>
</table>
<asp:DataGrid id="dgAttachments" runat="server" AutoGenerateColumns="false" DataKeyField="AttachmentId" OnDeleteCommand="deleteItem" OnItemDataBound="dgAttachments_ItemDataBound">
<Columns>
<asp:BoundColumn DataField="Name" HeaderText="File" />
<asp:TemplateColumn HeaderText="Details"><ItemTemplate><a href="cbbs_attachments/<%# AttachmentsId %>/<%# Server.UrlPathEncode(DataBinder.Eval(Container.DataItem, "Name").ToString()) %>" target="_blank">view</a> - <%# Strings.FormatFileSize(DataBinder.Eval(Container.DataItem, "Size").ToString()) %><%# OutputNameDescription(DataBinder.Eval(Container.DataItem, "Title").ToString(), DataBinder.Eval(Container.DataItem, "Description").ToString()) %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Archive"><ItemTemplate><asp:CheckBox id="chkFileArchive" runat="server" AutoPostBack="true" OnCheckedChanged="chkFileArchive_CheckedChanged" Checked='<%# Convert.ToBoolean(DataBinder.Eval(Container.DataItem, "IncludeInArchive")) %>' /></ItemTemplate></asp:TemplateColumn>
<asp:ButtonColumn CommandName="Delete" Text="Delete" ButtonType="LinkButton" />
</Columns>
</asp:DataGrid>
<a href="javascript:window.close()">Close</a>
</form>
</body>
</html>
