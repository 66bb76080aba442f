<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.incomingdownload" %>
<%@ Import Namespace="welnoRen.Model" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:IncomingQueueNote runat="server" />
<input type="hidden" id="_ihDirty" runat="server" value='<%# IncomingDirty ? "yes" : "no" %>' />
<div><ap:ImageRadioButton ID="_rbDownload" runat="server" GroupName="action" Text="Accept all incoming mail" Checked='<%# CurrentIncomingConditions.Action == IncomingAvailableAction.Download %>' /></div>
<div><ap:ImageRadioButton ID="_rbAcceptMail" runat="server" GroupName="action" Text="Accept the mail that the global script accepts" Checked='<%# CurrentIncomingConditions.Action == IncomingAvailableAction.Save || CurrentIncomingConditions.Action == IncomingAvailableAction.Script %>' /></div>
<div><ap:ImageRadioButton ID="_rbConditions" runat="server" GroupName="action" Text="Accept only the mail that meets" Checked='<%# CurrentIncomingConditions.Action == IncomingAvailableAction.Conditions || CurrentIncomingConditions.Action == IncomingAvailableAction.Delete || CurrentIncomingConditions.Action == IncomingAvailableAction.RedirectUrl %>' /></div>
<div id="_divContainer" runat="server">
<ap:ImageRadioButton ID="_rbOne" runat="server" GroupName="operator" Text="one of these conditions" Checked='<%# CurrentIncomingConditions.Operator != IncomingBooleanOperator.And %>' />
<ap:ImageRadioButton ID="_rbAll" runat="server" GroupName="operator" Text="all of these conditions" Checked='<%# CurrentIncomingConditions.Operator == IncomingBooleanOperator.And %>' />
<asp:Repeater ID="_rptConditions" runat="server" EnableViewState="false" DataSource='<%# CurrentIncomingConditions %>' OnItemDataBound="_rptConditions_ItemDataBound">
<HeaderTemplate><table class="rpt"><tr class="rpthdr"><th><welnoRen:SelectAllCheckBox ID="_chkAllConditions" runat="server" /></th><th></th><th>Condition</th><th></th><th></th></tr></HeaderTemplate>
<ItemTemplate>
<tr class="<%# _sClass %>">
<td><welnoRen:SelectCheckBox ID="_chk" runat="server" Value='<%# Container.ItemIndex %>' SelectAllCheckBox='<%# _chkAllConditions %>' /></td>
<td id="comp" runat="server"><%# Container.ItemIndex == 0 ? "" : CurrentIncomingConditions.Operator == IncomingBooleanOperator.And ? "and" : "or" %></td>
<td><ap:Link ID="_lnkEdit2" runat="server" Text='<%# GetConditionString(Container) %>' /></td>
<td><ap:Link ID="_lnkEdit" runat="server" Text="Edit" /></td>
<td><welnoRen:MoveTable ID="_mt" runat="server" ItemIndex='<%# Container.ItemIndex %>' Count='<%# CurrentIncomingConditions.Count %>' /></td>
</tr>
</ItemTemplate>
<FooterTemplate><%# CurrentIncomingConditions.Count == 0 ? "<tr><td colspan=\"5\">No condition yet.</td></tr>" : "" %></table></FooterTemplate>
</asp:Repeater>
</div>
<welnoRen:SaveBar ID="_sb" runat="server" Dirty='<%# IncomingDirty %>' />
<script type="text/javascript">
function setDirtyFlag(c) {
    document.getElementById('<%= _ihDirty.ClientID %>').value = 'yes';
    if (window.setSaveBarDirty) setSaveBarDirty();
}
function refreshUI() {
    document.getElementById('<%= _divContainer.ClientID %>').style.display = document.getElementById('<%= _rbConditions.ClientID %>').checked ? '' : 'none';
}
function setComplement() {
    var and = document.getElementById('<%= _rbAll.ClientID %>').checked, cells = [<%= GetComplementsIDs() %>];
    for (var i = 0; i < cells.length; i++) cells[i].innerHTML = and ? 'and' : 'or';
}
refreshUI();
</script>
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:WebPart ID="_wpConditions" runat="server" Name="Conditions" Items='<%# ConditionItems %>' OnClick="_wpConditions_Click" />
</asp:Content>
