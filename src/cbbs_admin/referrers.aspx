<%@ Page Language="C#" Inherits="IxveTix.cbbs_admin.referrers" AutoEventWireup="false" %>
<%@ Register TagPrefix="cbbs" TagName="nav" Src="nav.ascx" %>
<html>
<head><title>Referrers</title></head>
<body>
<form id="frmReferrers" runat="server">
<cbbs:nav id="Navigation" runat="server" SelectedPage="Referrers" />
<h2>Referrers</h2>
<asp:DataGrid id="dgReferrers" runat="server" AutoGenerateColumns="false" DataKeyField="ReferrerId"
 OnItemCreated="DgItemCreated" OnEditCommand="OnEdit" OnUpdateCommand="OnUpdate" OnCancelCommand="OnCancel" OnDeleteCommand="OnDelete">
<Columns>
<asp:BoundColumn DataField="ReferrerId" HeaderText="Id" ReadOnly="true" />
<asp:TemplateColumn HeaderText="Name">
<ItemTemplate><%# DataBinder.Eval(Container.DataItem, "Name") %></ItemTemplate>
<EditItemTemplate><asp:TextBox id="txtEditName" runat="server" MaxLength="100" Text='<%# DataBinder.Eval(Container.DataItem, "Name") %>' /></EditItemTemplate>
</asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Website">
<ItemTemplate><%# DataBinder.Eval(Container.DataItem, "Website") %></ItemTemplate>
<EditItemTemplate><asp:TextBox id="txtEditWebsite" runat="server" MaxLength="100" Text='<%# DataBinder.Eval(Container.DataItem, "Website") %>' /></EditItemTemplate>
</asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Email">
<ItemTemplate><%# DataBinder.Eval(Container.DataItem, "ContactEmail") %></ItemTemplate>
<EditItemTemplate><asp:TextBox id="txtEditContactEmail" runat="server" MaxLength="100" Text='<%# DataBinder.Eval(Container.DataItem, "ContactEmail") %>' /></EditItemTemplate>
</asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Tel">
<ItemTemplate><%# DataBinder.Eval(Container.DataItem, "ContactTel") %></ItemTemplate>
<EditItemTemplate><asp:TextBox id="txtEditContactTel" runat="server" MaxLength="100" Text='<%# DataBinder.Eval(Container.DataItem, "ContactTel") %>' /></EditItemTemplate>
</asp:TemplateColumn>
<asp:BoundColumn DataField="Users" HeaderText="Users referred" ReadOnly="true" />
<asp:EditCommandColumn EditText="Edit" UpdateText="Update" CancelText="Cancel" />
<asp:ButtonColumn CommandName="Delete" Text="Delete" />
</Columns>
</asp:DataGrid>
<h3><asp:Label id="Label1" runat="server" Text="Add referrer" /></h3>
<table>
<tr><td><asp:Label id="lblReferrerName" runat="server" Text="Name" /></td><td><asp:TextBox id="txtReferrer" runat="server" MaxLength="100" /></td></tr>
<tr><td><asp:Label id="Label2" runat="server" Text="Website" /></td><td><asp:TextBox id="txtWebsite" runat="server" MaxLength="100" /></td></tr>
<tr><td><asp:Label id="Label3" runat="server" Text="Email" /></td><td><asp:TextBox id="txtEmail" runat="server" MaxLength="100" /></td></tr>
<tr><td><asp:Label id="Label4" runat="server" Text="Tel" /></td><td><asp:TextBox id="txtTel" runat="server" MaxLength="100" /></td></tr>
<tr><td></td><td><asp:Button id="btnAddReferrer" runat="server" Text="Add Referrer" /></td></tr>
</table>
</form>
</body>
</html>
