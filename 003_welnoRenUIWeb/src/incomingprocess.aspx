<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.incomingprocess" %>
<%@ Import Namespace="welnoRen.Model" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:IncomingQueueNote runat="server" />
<input type="hidden" id="_ihDirty" runat="server" value='<%# IncomingDirty ? "yes" : "no" %>' />
<div><ap:ImageRadioButton ID="_rbReceiveMail" runat="server" GroupName="action" Text="Run every rule whose conditions the message meets" Checked='<%# CurrentIncomingRules.Action != IncomingRuleOperator.First %>' /></div>
<div><ap:ImageRadioButton ID="_rbRules" runat="server" GroupName="action" Text="Run only the first rule whose conditions the message meets" Checked='<%# CurrentIncomingRules.Action == IncomingRuleOperator.First %>' /></div>
<div id="_divContainer" runat="server">
<asp:Repeater ID="_rptRules" runat="server" EnableViewState="false" DataSource='<%# CurrentIncomingRules %>'>
<HeaderTemplate><table class="rpt"><tr class="rpthdr"><th><welnoRen:SelectAllCheckBox ID="_chkAllRules" runat="server" /></th><th>Rule</th><th>Conditions</th><th>Actions</th><th>Enabled</th><th></th></tr></HeaderTemplate>
<ItemTemplate>
<tr class="<%# _sClass %>">
<td><welnoRen:SelectCheckBox ID="_chk" runat="server" Value='<%# Container.ItemIndex %>' SelectAllCheckBox='<%# _chkAllRules %>' /></td>
<td><ap:Link ID="_lnkEdit" runat="server" Text='<%# Eval("Name") %>' ClickParam='<%# Container.ItemIndex.ToString() %>' OnClick="lnkEditRule_Click" /></td>
<td><%# ((IncomingRule)Container.DataItem).Conditions.Count %></td>
<td><%# ((IncomingRule)Container.DataItem).Actions.Count %></td>
<td><%# ((IncomingRule)Container.DataItem).Enabled ? "yes" : "no" %></td>
<td><welnoRen:MoveTable ID="_mt" runat="server" ItemIndex='<%# Container.ItemIndex %>' Count='<%# CurrentIncomingRules.Count %>' /></td>
</tr>
</ItemTemplate>
<FooterTemplate><%# CurrentIncomingRules.Count == 0 ? "<tr><td colspan=\"6\">No rule yet.</td></tr>" : "" %></table></FooterTemplate>
</asp:Repeater>
</div>
<welnoRen:SaveBar ID="_sb" runat="server" Dirty='<%# IncomingDirty %>' />
<script type="text/javascript">
function setDirtyFlag(c) {
    document.getElementById('<%= _ihDirty.ClientID %>').value = 'yes';
    if (window.setSaveBarDirty) setSaveBarDirty();
}
function refreshUI() {
}
</script>
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:WebPart ID="_wpRules" runat="server" Name="Rules" Items='<%# RuleItems %>' OnClick="_wpRules_Click" />
</asp:Content>
