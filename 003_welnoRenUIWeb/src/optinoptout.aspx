<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.optinoptout" %>
<%@ Register TagPrefix="uc" TagName="incomingqueues" Src="~/_incomingqueues.ascx" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<script type="text/javascript">
function onSave() {
	var h = document.getElementById('<%= _ihRenameRules.ClientID %>');
	h.value = <%= RulesNamesAreUnique ? "'no'" : "confirm('Rules named " + DefaultSubscribeRuleName + " or " + DefaultUnsubscribeRuleName + " exist already. Replace them (OK) or keep them beside the new ones (Cancel)?') ? 'yes' : 'no'" %>;
	return true;
}
</script>
<welnoRen:HeaderOptInOptOut runat="server" />
<input type="hidden" id="_ihRenameRules" runat="server" />
<table class="form">
<tr><td>Sender of the confirmation</td><td><welnoRen:EmailTextBox ID="_txtCustomerEmail" runat="server" AllowEmpty="false" /></td></tr>
<tr><td>Page shown after the form is sent</td><td><welnoRen:TextBox ID="_txtRedirectionUrl" runat="server" Columns="60" /></td></tr>
<tr><td>Subject of the confirmation</td><td><welnoRen:TextBox ID="_txtSubject" runat="server" Columns="60" Text='<%# SubjectText %>' /></td></tr>
<tr><td>HTML of the confirmation</td><td><welnoRen:TextArea ID="_txtHtml" runat="server" Rows="5" Columns="60" Text='<%# HtmlText %>' /></td></tr>
</table>
<asp:Repeater ID="_rptFields" runat="server" DataSource='<%# Fields %>' OnItemDataBound="_rptFields_ItemDataBound">
<HeaderTemplate><table class="rpt"><tr class="rpthdr"><th>Field</th><th>Mandatory</th><th>Optional</th><th>Not asked</th></tr></HeaderTemplate>
<ItemTemplate>
<tr class="<%# _sClass %>">
<td><asp:Label ID="lblField" runat="server" Text='<%# Eval("Text") %>' /></td>
<td><asp:RadioButton ID="rbMandatory" runat="server" GroupName='<%# GetGrpName(Container.ItemIndex) %>' Checked='<%# IsMandatoryChecked((string)Eval("Text")) %>' /></td>
<td><asp:RadioButton ID="rbOptional" runat="server" GroupName='<%# GetGrpName(Container.ItemIndex) %>' Checked='<%# IsOptionalChecked((string)Eval("Text")) %>' Enabled='<%# GetEnabled((string)Eval("Text")) %>' /></td>
<td><asp:RadioButton ID="rbNotAsk" runat="server" GroupName='<%# GetGrpName(Container.ItemIndex) %>' Checked='<%# IsNotAskChecked((string)Eval("Text")) %>' Enabled='<%# GetEnabled((string)Eval("Text")) %>' /></td>
</tr>
</ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
<uc:incomingqueues ID="_incomingQueues" runat="server" />
<welnoRen:GenerateBar ID="_sb" runat="server" />
</asp:Content>
