<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.rule" %>
<%@ Import Namespace="welnoRen.Model" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Icon='<%# GetHeaderIcon() %>' Text='<%# GetHeaderText() %>' HelpID="rule" />
<input type="hidden" id="_ihDirty" runat="server" value='<%# RuleDirty ? "yes" : "no" %>' />
<table class="form">
<tr><td>Name</td><td><welnoRen:TextBox ID="_txtName" runat="server" Columns="40" /></td></tr>
<tr><td></td><td><ap:ImageCheckBox ID="_chkEnabled" runat="server" Text="The rule is enabled" Checked='<%# CurrentRule.Enabled %>' /></td></tr>
</table>
<p>The rule runs on a message that meets
<ap:ImageRadioButton ID="_rbOneCond" runat="server" GroupName="operator" Text="one of these conditions" Checked='<%# CurrentRuleConditions.Operator != IncomingBooleanOperator.And %>' />
<ap:ImageRadioButton ID="_rbAllCond" runat="server" GroupName="operator" Text="all of these conditions" Checked='<%# CurrentRuleConditions.Operator == IncomingBooleanOperator.And %>' /></p>
<asp:Repeater ID="_rptConditions" runat="server" EnableViewState="false" DataSource='<%# CurrentRuleConditions %>' OnItemDataBound="_rptConditions_ItemDataBound">
<HeaderTemplate><table class="rpt"><tr class="rpthdr"><th><welnoRen:SelectAllCheckBox ID="_chkAllConditions" runat="server" /></th><th></th><th>Condition</th><th></th></tr></HeaderTemplate>
<ItemTemplate>
<tr class="<%# _sClass %>">
<td><welnoRen:SelectCheckBox ID="_chk" runat="server" Value='<%# Container.ItemIndex %>' SelectAllCheckBox='<%# _chkAllConditions %>' /></td>
<td id="comp" runat="server"><%# Container.ItemIndex == 0 ? "" : CurrentRuleConditions.Operator == IncomingBooleanOperator.And ? "and" : "or" %></td>
<td><ap:Link ID="_lnkEditCondition" runat="server" Text='<%# GetConditionString(Container) %>' ClickParam='<%# Container.ItemIndex.ToString() %>' Enabled='<%# IsConditionEditable(Container.DataItem) %>' OnClick="lnkEditCondition_Click" /></td>
<td><welnoRen:MoveTable ID="_mtCondition" runat="server" ItemIndex='<%# Container.ItemIndex %>' Count='<%# CurrentRuleConditions.Count %>' /></td>
</tr>
</ItemTemplate>
<FooterTemplate><%# CurrentRuleConditions.Count == 0 ? "<tr><td colspan=\"4\">No condition: the rule runs on every message.</td></tr>" : "" %></table></FooterTemplate>
</asp:Repeater>
<p>and then:</p>
<asp:Repeater ID="_rptActions" runat="server" EnableViewState="false" DataSource='<%# CurrentRuleActions %>' OnItemDataBound="_rptActions_ItemDataBound">
<HeaderTemplate><table class="rpt"><tr class="rpthdr"><th><welnoRen:SelectAllCheckBox ID="_chkAllActions" runat="server" /></th><th>Action</th><th></th><th></th></tr></HeaderTemplate>
<ItemTemplate>
<tr class="<%# _sClass %>">
<td><welnoRen:SelectCheckBox ID="_chk" runat="server" Value='<%# Container.ItemIndex %>' SelectAllCheckBox='<%# _chkAllActions %>' /></td>
<td><ap:Link ID="_lnkEditAction2" runat="server" Text='<%# GetActionString(Container) %>' Enabled='<%# ((IncomingRuleAction)Container.DataItem).Editable %>' /></td>
<td><ap:Link ID="_lnkEditAction" runat="server" Text="Edit" Visible='<%# ((IncomingRuleAction)Container.DataItem).Editable %>' /></td>
<td><welnoRen:MoveTable ID="_mtAction" runat="server" ItemIndex='<%# Container.ItemIndex %>' Count='<%# CurrentRuleActions.Count %>' /></td>
</tr>
</ItemTemplate>
<FooterTemplate><%# CurrentRuleActions.Count == 0 ? "<tr><td colspan=\"4\">No action yet.</td></tr>" : "" %></table></FooterTemplate>
</asp:Repeater>
<welnoRen:OkBar ID="_sb" runat="server" Dirty='<%# RuleDirty %>' />
<script type="text/javascript">
function setDirtyFlag(c) {
    document.getElementById('<%= _ihDirty.ClientID %>').value = 'yes';
    if (window.setSaveBarDirty) setSaveBarDirty();
}
function setComplement() {
    var and = document.getElementById('<%= _rbAllCond.ClientID %>').checked, cells = [<%= GetComplementsIDs() %>];
    for (var i = 0; i < cells.length; i++) cells[i].innerHTML = and ? 'and' : 'or';
}
</script>
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:WebPart ID="_wpConditions" runat="server" Name="Conditions" Items='<%# ConditionItems %>' />
<welnoRen:WebPart ID="_wpActions" runat="server" Name="Actions" Items='<%# ActionItems %>' />
</asp:Content>
