<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.pixiitems" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<p>Customers who ordered an item</p>
<table class="form">
<tr><td><asp:CheckBox ID="_chkName" runat="server" Text="whose name" Checked='<%# DataSource.ItemName %>' /></td>
<td><asp:DropDownList ID="_ddlNameRelation" runat="server" DataSource='<%# NameRelations %>' DataTextField="Text" DataValueField="Value" SelectedValue='<%# ((int) DataSource.ItemNameRelation).ToString() %>' />
<asp:TextBox ID="_txtNameValue" runat="server" Text='<%# DataSource.ItemNameValue %>' /></td></tr>
<tr><td><asp:CheckBox ID="_chkNumber" runat="server" Text="whose number" Checked='<%# DataSource.ItemNumber %>' /></td>
<td><asp:DropDownList ID="_ddlNumberRelation" runat="server" DataSource='<%# NumberRelations %>' DataTextField="Text" DataValueField="Value" SelectedValue='<%# ((int) DataSource.ItemNumberRelation).ToString() %>' />
<asp:TextBox ID="_txtNumberValue" runat="server" Text='<%# DataSource.ItemNumberValue %>' /></td></tr>
<tr><td><asp:CheckBox ID="_chkCategory" runat="server" Text="of the category" Checked='<%# DataSource.ItemCategory %>' /></td>
<td><asp:DropDownList ID="_ddlCategoryValues" runat="server" DataSource='<%# CategoryValues %>' DataTextField="Name" DataValueField="Name" SelectedValue='<%# DataSource.ItemCategoryValue %>' /></td></tr>
<tr><td><asp:CheckBox ID="_chkSupplier" runat="server" Text="from the supplier" Checked='<%# DataSource.ItemSupplier %>' /></td>
<td><asp:DropDownList ID="_ddlSupplierValues" runat="server" DataSource='<%# SupplierValues %>' DataTextField="Name" DataValueField="Name" SelectedValue='<%# DataSource.ItemSupplierValue %>' /></td></tr>
</table>
<div class="bb">
<welnoRen:PreviousButton ID="_btPrevious" runat="server" OnClick="_btPrevious_Click" />
<welnoRen:NextButton ID="_btNext" runat="server" OnClick="_btNext_Click" />
<welnoRen:CancelButton ID="_btCancel" runat="server" OnClick="_btCancel_Click" />
</div>
</asp:Content>
