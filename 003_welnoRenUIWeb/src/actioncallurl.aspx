<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.actioncallurl" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Icon='<%# GetHeaderIcon() %>' Text='<%# GetHeaderText() %>' HelpID="rule.action.callurl" />
<table class="form">
<tr><td>Address</td><td><welnoRen:UriTextBox ID="_txtUrl" runat="server" Columns="60" Text='<%# Action.Url %>' /></td></tr>
<tr><td>User name</td><td><welnoRen:TextBox ID="_txtUserName" runat="server" Text='<%# Action.UserName %>' /></td></tr>
<tr><td>Password</td><td><welnoRen:TextBox ID="_txtPassword" runat="server" TextMode="Password" /></td></tr>
<tr><td>Character set</td><td><welnoRen:CharsetDropDown ID="_ddlCharset" runat="server" SelectedValue='<%# GetSelectedCodePage() %>' /></td></tr>
<tr><td></td><td><asp:CheckBox ID="_chkPost" runat="server" Text="Post" Checked='<%# Action.Post != null %>' />
<asp:DropDownList ID="_ddlPost" runat="server" DataSource='<%# PostValues %>' DataTextField="Text" DataValueField="Value" SelectedValue='<%# Action.Post ?? PostMimeValue %>' /></td></tr>
<tr><td></td><td><ap:ImageCheckBox ID="_chkLog" runat="server" Text="Write the answer in the log" Checked='<%# Action.Log %>' /></td></tr>
<tr><td></td><td><asp:CheckBox ID="_chkLimitLines" runat="server" Text="Only its first lines:" Checked='<%# Action.LimitEntryLog %>' />
<welnoRen:TextBox ID="_txtLimitLines" runat="server" Columns="4" Text='<%# Action.MaxEntryLogLines.ToString() %>' /></td></tr>
</table>
<welnoRen:SaveBar ID="_sb" runat="server" />
<script type="text/javascript">
function updateUI() {
    var log = document.getElementById('<%= _chkLog.ClientID %>').checked, limit = document.getElementById('<%= _chkLimitLines.ClientID %>');
    limit.disabled = !log;
    document.getElementById('<%= _txtLimitLines.ClientID %>').disabled = !log || !limit.checked;
    document.getElementById('<%= _ddlPost.ClientID %>').disabled = !document.getElementById('<%= _chkPost.ClientID %>').checked;
}
document.getElementById('<%= _chkPost.ClientID %>').onclick = updateUI;
</script>
</asp:Content>
