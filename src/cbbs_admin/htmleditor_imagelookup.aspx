<%@ Page Language="C#" Inherits="IxveTix.cbbs_admin.FileBrowser" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="nav" Src="nav.ascx" %>
<html>
<head><title>Images</title><script type="text/javascript" src="../cbbs.js"></script></head>
<body>
<form id="frmImages" runat="server" enctype="multipart/form-data">
<cbbs:nav id="Navigation" runat="server" SelectedPage="" />
<h2>Images</h2>
<asp:DataGrid id="dgFileList" runat="server" AutoGenerateColumns="false" AllowSorting="true" AllowPaging="true" PageSize="10" PagerStyle-Mode="NumericPages">
<Columns>
<asp:TemplateColumn><ItemTemplate><asp:CheckBox id="chkDelete" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><%# ((System.Data.DataRowView)Container.DataItem)[0] %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="Name" HeaderText="Name" SortExpression="Name" />
<asp:BoundColumn DataField="Size on disk" HeaderText="Size on disk" SortExpression="Size on disk" />
<asp:BoundColumn DataField="Size on screen (w x h)" HeaderText="Size on screen (w x h)" SortExpression="Size on screen (w x h)" />
<asp:BoundColumn DataField="Date Created" HeaderText="Date Created" SortExpression="Date Created" />
<asp:BoundColumn DataField="Date Modified" HeaderText="Date Modified" SortExpression="Date Modified" />
</Columns>
</asp:DataGrid>
<asp:Button id="btnDelete" runat="server" Text="Delete selected" />
<asp:Label id="lblDeleteError" runat="server" Text="The image could not be deleted." />
<h3>Upload an image (.jpg or .gif)</h3>
<input type="file" id="uploadFile" runat="server" /> <asp:Button id="btnUploadImage" runat="server" Text="Upload" />
<asp:Label id="lblUploaded" runat="server" Text="The image was uploaded." />
<asp:Label id="lblUploadFailed" runat="server" Text="The upload failed." />
<asp:Label id="lblUploadRestricted" runat="server" Text="Only .jpg and .gif images can be uploaded." />
<h3>Insert image</h3>
<table>
<tr><td><asp:Label id="lblURL" runat="server" Text="URL" /></td><td><asp:TextBox id="txtUrl" runat="server" Columns="60" /></td></tr>
<tr><td><asp:Label id="lblWidth" runat="server" Text="Width" /></td><td><asp:TextBox id="txtWidth" runat="server" Columns="5" /></td></tr>
<tr><td><asp:Label id="lblHeight" runat="server" Text="Height" /></td><td><asp:TextBox id="txtHeight" runat="server" Columns="5" /></td></tr>
<tr><td><asp:Label id="lblAlt" runat="server" Text="Alt text" /></td><td><asp:TextBox id="txtAlt" runat="server" /></td></tr>
<tr><td><asp:Label id="Label1" runat="server" Text="Border" /></td><td><asp:TextBox id="txtBorder" runat="server" Columns="5" Text="0" /></td></tr>
<tr><td><asp:Label id="lblHSpace" runat="server" Text="Horizontal space" /></td><td><asp:TextBox id="txtHSpace" runat="server" Columns="5" /></td></tr>
<tr><td><asp:Label id="lblVSpace" runat="server" Text="Vertical space" /></td><td><asp:TextBox id="txtVSpace" runat="server" Columns="5" /></td></tr>
</table>
<input type="button" value="Insert" onclick="PassBack(imageTag()); window.close()"> <input type="button" value="Close" onclick="window.close()"><br>
<asp:Image id="imgPreview" runat="server" AlternateText="Preview" />
</form>
</body>
</html>
