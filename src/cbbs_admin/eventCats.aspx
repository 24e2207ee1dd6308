<%@ Page Language="C#" Inherits="IxveTix.cbbs_admin.eventCats" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="nav" Src="nav.ascx" %>
<html>
<head><title>Event categories</title></head>
<body>
<form id="frmEventCats" runat="server">
<cbbs:nav id="Navigation" runat="server" SelectedPage="EventCats" />
<h2>Event categories</h2>
<asp:DataGrid id="dgEventCats" runat="server" AutoGenerateColumns="false" DataKeyField="EventCatId"
 OnItemCreated="DgItemCreated" OnEditCommand="OnEdit" OnUpdateCommand="OnUpdate" OnCancelCommand="OnCancel" OnDeleteCommand="OnDelete">
<Columns>
<asp:TemplateColumn HeaderText="Category">
<ItemTemplate><%# DataBinder.Eval(Container.DataItem, "Category") %></ItemTemplate>
<EditItemTemplate><asp:TextBox id="txtCategory" runat="server" MaxLength="100" Text='<%# DataBinder.Eval(Container.DataItem, "Category") %>' /></EditItemTemplate>
</asp:TemplateColumn>
<asp:EditCommandColumn EditText="Edit" UpdateText="Update" CancelText="Cancel" />
<asp:ButtonColumn CommandName="Delete" Text="Delete" />
</Columns>
</asp:DataGrid>
<p><asp:Label id="Label1" runat="server" Text="New category" />
<asp:TextBox id="txtCategory" runat="server" MaxLength="100" />
<asp:RequiredFieldValidator id="rqfldCategory" runat="server" ControlToValidate="txtCategory" ValidationGroup="add" ErrorMessage="Please enter a category" />
<asp:Button id="btnAddCategory" runat="server" Text="Add Category" ValidationGroup="add" /></p>
</form>
</body>
</html>
