<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.actionforward" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Icon='<%# GetHeaderIcon() %>' Text='<%# GetHeaderText() %>' HelpID="rule.action.forward" />
<table class="form">
<tr><td>Address</td><td><welnoRen:TextBox ID="_txtInput" runat="server" Columns="40" />
<input type="button" id="_btOk" runat="server" value="Add" />
<input type="button" id="_btUpdate" runat="server" value="Replace" />
<input type="button" id="_btRemove" runat="server" value="Remove" /></td></tr>
<tr><td>Forward to</td><td><asp:ListBox ID="_lstReceivers" runat="server" Rows="6" DataSource='<%# Receivers %>' DataTextField="Text" DataValueField="Value" /></td></tr>
<tr><td></td><td><asp:CheckBox ID="_chkAsReply" runat="server" Text="Forward as a reply" Checked='<%# Action.AsReply %>' /></td></tr>
</table>
<input type="hidden" id="_ihReceivers" runat="server" />
<welnoRen:SaveBar ID="_sb" runat="server" />
<script type="text/javascript">
function fwdList() { return document.getElementById('<%= _lstReceivers.ClientID %>'); }
function fwdInput() { return document.getElementById('<%= _txtInput.ClientID %>'); }
function add() {
    var v = fwdInput().value.replace(/^\s+|\s+$/g, '');
    if (v.length > 0) fwdList().options.add(new Option(v, v));
    fwdInput().value = '';
}
function update() {
    var list = fwdList(), v = fwdInput().value.replace(/^\s+|\s+$/g, '');
    if (list.selectedIndex >= 0 && v.length > 0) list.options[list.selectedIndex] = new Option(v, v);
}
function remove() {
    var list = fwdList();
    if (list.selectedIndex >= 0) list.remove(list.selectedIndex);
}
function refreshInput() {
    var list = fwdList();
    if (list.selectedIndex >= 0) fwdInput().value = list.options[list.selectedIndex].value;
}
function fillInputHidden() {
    var list = fwdList(), values = [];
    for (var i = 0; i < list.options.length; i++) values.push(list.options[i].value);
    document.getElementById('<%= _ihReceivers.ClientID %>').value = values.join(',');
    list.selectedIndex = -1;
}
</script>
</asp:Content>
