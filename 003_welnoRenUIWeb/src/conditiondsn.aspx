<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.conditiondsn" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Icon='<%# GetHeaderIcon() %>' Text='<%# GetHeaderText() %>' HelpID='<%# GetConditionHelpID() %>' />
<div><asp:RadioButton ID="_rbNotDsn" runat="server" GroupName="dsn" Text="The message is not a delivery status notification" Checked='<%# !Condition.Dsn %>' /></div>
<div><asp:RadioButton ID="_rbDsn" runat="server" GroupName="dsn" Text="The message is a delivery status notification telling that the message was:" Checked='<%# Condition.Dsn %>' /></div>
<div id="dsnKinds">
<div><asp:CheckBox ID="_chkAny" runat="server" Text="handled in any way" Checked='<%# Condition.Any %>' /></div>
<div><asp:CheckBox ID="_chkDelivered" runat="server" Text="delivered" Checked='<%# Condition.Delivered %>' /></div>
<div><asp:CheckBox ID="_chkFailed" runat="server" Text="not delivered" Checked='<%# Condition.Failed %>' /></div>
<div><asp:CheckBox ID="_chkRelayed" runat="server" Text="relayed" Checked='<%# Condition.Relayed %>' /></div>
<div><asp:CheckBox ID="_chkDelayed" runat="server" Text="delayed" Checked='<%# Condition.Delayed %>' /></div>
<div><asp:CheckBox ID="_chkExpanded" runat="server" Text="expanded" Checked='<%# Condition.Expanded %>' /></div>
<div><asp:CheckBox ID="_chkStatus" runat="server" Text="with the status" Checked='<%# Condition.MatchingStatus %>' />
<asp:DropDownList ID="_ddlStatus" runat="server" DataSource='<%# DsnStatuses %>' DataTextField="Text" DataValueField="Value" SelectedValue='<%# GetDsnSelectedValue() %>' />
<span id="_divCustomStatus" runat="server"><welnoRen:TextBox ID="_txtStatus" runat="server" Columns="10" Text='<%# GetDsnSelectedValue() == "" ? Condition.DsnStatus : "" %>' /></span></div>
</div>
<welnoRen:SaveBar ID="_sb" runat="server" />
<script type="text/javascript">
function refreshUI() {
    var dsn = document.getElementById('<%= _rbDsn.ClientID %>').checked, any = document.getElementById('<%= _chkAny.ClientID %>').checked;
    var ids = ['<%= _chkDelivered.ClientID %>', '<%= _chkFailed.ClientID %>', '<%= _chkRelayed.ClientID %>', '<%= _chkDelayed.ClientID %>', '<%= _chkExpanded.ClientID %>'];
    document.getElementById('<%= _chkAny.ClientID %>').disabled = !dsn;
    for (var i = 0; i < ids.length; i++) document.getElementById(ids[i]).disabled = !dsn || any;
    document.getElementById('<%= _chkStatus.ClientID %>').disabled = !dsn;
    toggleStatus();
}
function toggleStatus() {
    var on = document.getElementById('<%= _chkStatus.ClientID %>').checked && document.getElementById('<%= _rbDsn.ClientID %>').checked;
    var list = document.getElementById('<%= _ddlStatus.ClientID %>');
    list.disabled = !on;
    document.getElementById('<%= _divCustomStatus.ClientID %>').style.display = on && list.value == '' ? '' : 'none';
}
refreshUI();
</script>
</asp:Content>
