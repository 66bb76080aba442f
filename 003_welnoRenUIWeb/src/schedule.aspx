<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.schedule" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<asp:UpdatePanel ID="ServerNotePanel" runat="server" UpdateMode="Conditional"><ContentTemplate>
<welnoRen:Note ID="ServerNote" runat="server" Html='<%# ServerTimeNote %>' />
</ContentTemplate></asp:UpdatePanel>
<p><%# HttpUtility.HtmlEncode(GetScheduledTaskHeader()) %></p>
<table class="form">
<tr><td>Action</td><td><asp:DropDownList ID="_ddlAction" runat="server" DataSource='<%# ActionItems %>' DataTextField="Text" DataValueField="Value" SelectedValue='<%# ((int)CurrentSchedule.Action).ToString() %>' /></td></tr>
<tr><td>Run as</td><td><welnoRen:TextBox ID="_txtLogin" runat="server" Text='<%# GetLogin() %>' /></td></tr>
<tr><td>Password</td><td><welnoRen:TextBox ID="_txtPassword" runat="server" TextMode="Password" value='<%# CurrentSchedule.Password %>' /></td></tr>
</table>
<asp:Repeater ID="_rpt" runat="server" DataSource='<%# CurrentSchedule.Triggers %>' OnItemCreated="_rpt_ItemCreated">
<HeaderTemplate>
<table class="rpt">
<tr class="rpthdr"><th><welnoRen:SelectAllCheckBox ID="_chkAll" runat="server" /></th><th>Triggers</th><th></th></tr>
</HeaderTemplate>
<ItemTemplate>
<tr class="<%# _sItemClass %>">
<td><welnoRen:SelectCheckBox ID="_chk" runat="server" Value='<%# Container.ItemIndex %>' /></td>
<td><ap:Link ID="_lnkTrigger" runat="server" Text='<%# Container.DataItem.ToString() %>' /></td>
<td><ap:Link ID="_lnkEdit" runat="server" Text="Edit" /></td>
</tr>
</ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
<welnoRen:SaveBar ID="_sb" runat="server" />
<script type="text/javascript">
function updateUI() {
    var none = document.getElementById('<%= _ddlAction.ClientID %>').value == '<%= (int)welnoRen.Model.ScheduleActions.None %>';
    document.getElementById('<%= _txtLogin.ClientID %>').disabled = none;
    document.getElementById('<%= _txtPassword.ClientID %>').disabled = none;
}
</script>
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:WebPart ID="_wpSchedule" runat="server" Name="Schedule" Items='<%# ScheduleItems %>' OnClick="ScheduleItems_Click" />
<welnoRen:WebPart ID="_wpTriggers" runat="server" Name="Triggers" Items='<%# TriggersItems %>' OnClick="TriggersItems_Click" />
</asp:Content>
