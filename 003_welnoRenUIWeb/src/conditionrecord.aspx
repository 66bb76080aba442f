<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.conditionrecord" %>
<%@ Import Namespace="welnoRen.Model" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Icon='<%# GetHeaderIcon() %>' Text='<%# GetHeaderText() %>' HelpID='<%# GetConditionHelpID() %>' />
<p>Where is the record looked for?</p>
<table class="form">
<tr><td><asp:RadioButton ID="_rbReceivers" runat="server" GroupName="list" Text="In the receivers list" Checked='<%# Condition.Type == RecordActionListType.Receivers %>' /></td>
<td><asp:DropDownList ID="_ddlReceivers" runat="server" DataSource='<%# Receivers %>' DataTextField="Name" DataValueField="Name" SelectedIndex='<%# Receivers.IndexOf(Receivers[Condition.ListName]) %>' /></td></tr>
<tr><td><asp:RadioButton ID="_rbBlacklists" runat="server" GroupName="list" Text="In the blacklist" Checked='<%# Condition.Type == RecordActionListType.Blacklist %>' /></td>
<td><asp:DropDownList ID="_ddlBlacklists" runat="server" DataSource='<%# Blacklists %>' DataTextField="Name" DataValueField="Name" SelectedIndex='<%# Blacklists.IndexOf(Blacklists[Condition.ListName]) %>' /></td></tr>
<tr><td><asp:RadioButton ID="_rbAdo" runat="server" GroupName="list" Text="In another data source (the data source wizard follows)" Checked='<%# Condition.Type == RecordActionListType.Ado %>' /></td><td></td></tr>
</table>
<welnoRen:NextBar ID="_sb" runat="server" />
<script type="text/javascript">
function refreshUI() {
    document.getElementById('<%= _ddlReceivers.ClientID %>').disabled = !document.getElementById('<%= _rbReceivers.ClientID %>').checked;
    document.getElementById('<%= _ddlBlacklists.ClientID %>').disabled = !document.getElementById('<%= _rbBlacklists.ClientID %>').checked;
}
refreshUI();
</script>
</asp:Content>
