<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.ListFiltering" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<input type="hidden" id="_ihDirty" runat="server" value='<%# FilteringDirty ? "yes" : "no" %>' />
<p><ap:ImageCheckBox ID="_chkEnabled" runat="server" Text="Send only to the records that the filters select" Checked='<%# Enabled %>' /></p>
<div id="_divContainer" runat="server">
<p><ap:ImageRadioButton ID="_rbFilterAnd" runat="server" GroupName="operator" Text="Records that meet all the filters" Checked='<%# Operator == welnoRen.Model.OperatorValue.And %>' /><br />
<ap:ImageRadioButton ID="_rbFilterOr" runat="server" GroupName="operator" Text="Records that meet at least one filter" Checked='<%# Operator != welnoRen.Model.OperatorValue.And %>' /></p>
</div>
<table class="rpt">
<tr class="rpthdr"><th><welnoRen:SelectAllCheckBox ID="_chkAll" runat="server" /></th><th>Filter</th><th></th></tr>
<asp:Repeater ID="rpt" runat="server" DataSource='<%# Filters %>' OnItemDataBound="rpt_ItemDataBound">
<ItemTemplate>
<tr class="<%# _sClass %>">
<td><welnoRen:SelectCheckBox runat="server" Value='<%# Container.ItemIndex %>' SelectAllCheckBox='<%# _chkAll %>' /></td>
<td><%# HttpUtility.HtmlEncode(GetFilterString(Container)) %></td>
<td><welnoRen:EditLink runat="server" ClickParam='<%# Container.ItemIndex.ToString() %>' OnClick="lnkEdit_Click" /></td>
</tr>
</ItemTemplate>
</asp:Repeater>
</table>
<welnoRen:SaveBar ID="_sb" runat="server" />
<script type="text/javascript">
function setDirtyFlag(ctrl) {
	document.getElementById('<%= _ihDirty.ClientID %>').value = 'yes';
	if (window.setSaveBarDirty)
		setSaveBarDirty();
}
function updateUI() {
	document.getElementById('<%= _divContainer.ClientID %>').style.display = document.getElementById('<%= _chkEnabled.ClientID %>').checked ? '' : 'none';
}
updateUI();
</script>
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:WebPart ID="_wpFilters" runat="server" Name="Filters" Items='<%# FiltersPartItems %>' OnClick="_wpFilters_Click" />
</asp:Content>
