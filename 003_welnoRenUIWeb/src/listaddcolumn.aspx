<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.listaddcolumn" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header ID="HdrAddColumn" runat="server" Text="Add a column to the list's table" Icon='<%# welnoRen.UI.Web.Constants.Image.ColumnAddIcon %>' />
<table class="form">
<tr><td><welnoRen:HtmlEncoder ID="_lblName" runat="server" Text="Name" /></td><td><asp:TextBox ID="_txtName" runat="server" Columns="40" MaxLength="64" Text='<%# GetNewColumnName() %>' /></td></tr>
<tr><td><welnoRen:HtmlEncoder ID="_lblDataType" runat="server" Text="Type" /></td><td><asp:ListBox ID="_lstDataType" runat="server" Rows="8" DataSource='<%# DataTypes %>' DataTextField="Text" DataValueField="Value" /></td></tr>
<tr id="trSize"><td><welnoRen:HtmlEncoder ID="_lblSize" runat="server" Text="Size" /></td><td><asp:TextBox ID="_txtSize" runat="server" Columns="5" Text="50" /></td></tr>
<tr><td><welnoRen:HtmlEncoder ID="_lblIndexed" runat="server" Text="Indexed" /></td><td><asp:ListBox ID="_lstIndexed" runat="server" Rows="3" DataSource='<%# IndexingValues %>' DataTextField="Text" DataValueField="Value" /></td></tr>
<tr><td></td><td><asp:CheckBox ID="_chkPrimaryKey" runat="server" Text="Primary key" /></td></tr>
<tr><td></td><td><asp:CheckBox ID="_chkRequired" runat="server" Text="Required" /></td></tr>
</table>
<welnoRen:SaveBar ID="_sb" runat="server" />
<script type="text/javascript">
// The size is asked only of a text column.
function updateUI() {
	var type = document.getElementById('<%= _lstDataType.ClientID %>');
	document.getElementById('trSize').style.display = type.selectedIndex >= 0 && type.options[type.selectedIndex].value == 'Text' ? '' : 'none';
}
updateUI();
</script>
</asp:Content>
