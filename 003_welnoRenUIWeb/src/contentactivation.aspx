<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.contentactivation" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<input type="hidden" id="_ihDirty" runat="server" />
<ap:ImageRadioButton ID="_rbContentEnabled" runat="server" GroupName="enabled" Text="Always" Checked='<%# CurrentContent.Enabled == welnoRen.Model.YesNoCondition.Yes %>' /><br />
<ap:ImageRadioButton ID="_rbContentDisabled" runat="server" GroupName="enabled" Text="Never" Checked='<%# CurrentContent.Enabled == welnoRen.Model.YesNoCondition.No %>' /><br />
<ap:ImageRadioButton ID="_rbContentCondition" runat="server" GroupName="enabled" Text="Only if" Checked='<%# CurrentContent.Enabled == welnoRen.Model.YesNoCondition.Condition %>' />
<div id="_divContainer" runat="server">
<ap:ImageRadioButton ID="_rbConditionsOr" runat="server" GroupName="operator" Text="any condition is met (or)" Checked='<%# CurrentConditions.Operator != welnoRen.Model.OperatorValue.And %>' />
<ap:ImageRadioButton ID="_rbConditionsAnd" runat="server" GroupName="operator" Text="all conditions are met (and)" Checked='<%# CurrentConditions.Operator == welnoRen.Model.OperatorValue.And %>' />
<asp:Repeater ID="rpt" runat="server" DataSource='<%# CurrentConditions %>' OnItemDataBound="rpt_ItemDataBound">
<HeaderTemplate>
<table class="rpt" id="<%= _tblComplementsID %>">
<tr class="rpthdr"><th><welnoRen:SelectAllCheckBox ID="_chkAll" runat="server" /></th><th></th><th>Condition</th><th></th></tr>
</HeaderTemplate>
<ItemTemplate>
<tr class="<%# _sClass %>">
<td><welnoRen:SelectCheckBox ID="_chk" runat="server" Value='<%# Container.ItemIndex %>' /></td>
<td id="comp" runat="server"><%# Container.ItemIndex > 0 ? (CurrentConditions.Operator == welnoRen.Model.OperatorValue.And ? "and" : "or") : "" %></td>
<td><%# HttpUtility.HtmlEncode(GetConditionString(Container)) %></td>
<td><welnoRen:EditLink runat="server" Visible='<%# Security.ModifyMailings %>' /></td>
</tr>
</ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
</div>
<script type="text/javascript">
function setDirtyFlag(ctrl) {
	document.getElementById('<%= _ihDirty.ClientID %>').value = '1';
	<%= welnoRen.UI.Web.Controls.SaveBar.DirtyFunctionCall %>;
}
function refreshUI() {
	document.getElementById('<%= _divContainer.ClientID %>').style.display = document.getElementById('<%= _rbContentCondition.ClientID %>').checked ? '' : 'none';
}
function setComplement() {
	var text = document.getElementById('<%= _rbConditionsAnd.ClientID %>').checked ? 'and' : 'or';
	var cells = [<%= GetComplementsIDs() %>];
	for (var i = 0; i < cells.length; i++)
		if (cells[i]) cells[i].innerHTML = text;
}
refreshUI();
</script>
<welnoRen:SaveBar ID="_sb" runat="server" Dirty='<%# ContentDirty %>' />
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:WebPart ID="_wpItems" runat="server" Name="Conditions" Items='<%# ConditionsPartItems %>' OnClick="_wpItems_Click" />
</asp:Content>
