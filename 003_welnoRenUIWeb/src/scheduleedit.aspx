<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.scheduleedit" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Icon='<%# GetHeaderIcon() %>' Resource='<%# GetHeaderResource() %>' />
<table class="form">
<tr><td>Start time</td><td><welnoRen:TimePicker ID="_tpStartTime" runat="server" SelectedTime='<%# CurrentTrigger.StartTime %>' /></td></tr>
<tr><td><ap:ImageRadioButton ID="_rbOnce" runat="server" GroupName="type" Text="Once, on" Checked='<%# IsTriggerOnce %>' /></td>
<td><welnoRen:CalendarPopup ID="_clpOnce" runat="server" SelectedDate='<%# IsTriggerOnce && CurrentTrigger.BeginDate != DateTime.MinValue ? CurrentTrigger.BeginDate : DateTime.Today %>' /></td></tr>
<tr><td><ap:ImageRadioButton ID="_rbDaily" runat="server" GroupName="type" Text="Daily, every" Checked='<%# IsTriggerDaily %>' /></td>
<td><welnoRen:TextBox ID="_txtDaily" runat="server" Columns="3" Text='<%# GetTriggerDailyDays().ToString() %>' /> day(s)</td></tr>
<tr><td><ap:ImageRadioButton ID="_rbWeekly" runat="server" GroupName="type" Text="Weekly, every" Checked='<%# IsTriggerWeekly %>' /></td>
<td><welnoRen:TextBox ID="_txtWeekly" runat="server" Columns="3" Text='<%# GetTriggerWeeklyWeeks().ToString() %>' /> week(s) on<br />
<ap:ImageCheckBox ID="_chkWeeklyOne" runat="server" Text='<%# GetWeekDayText(1) %>' Checked='<%# GetWeekDayChecked(1) %>' />
<ap:ImageCheckBox ID="_chkWeeklyTwo" runat="server" Text='<%# GetWeekDayText(2) %>' Checked='<%# GetWeekDayChecked(2) %>' />
<ap:ImageCheckBox ID="_chkWeeklyThree" runat="server" Text='<%# GetWeekDayText(3) %>' Checked='<%# GetWeekDayChecked(3) %>' />
<ap:ImageCheckBox ID="_chkWeeklyFour" runat="server" Text='<%# GetWeekDayText(4) %>' Checked='<%# GetWeekDayChecked(4) %>' />
<ap:ImageCheckBox ID="_chkWeeklyFive" runat="server" Text='<%# GetWeekDayText(5) %>' Checked='<%# GetWeekDayChecked(5) %>' />
<ap:ImageCheckBox ID="_chkWeeklySix" runat="server" Text='<%# GetWeekDayText(6) %>' Checked='<%# GetWeekDayChecked(6) %>' />
<ap:ImageCheckBox ID="_chkWeeklySeven" runat="server" Text='<%# GetWeekDayText(7) %>' Checked='<%# GetWeekDayChecked(7) %>' /></td></tr>
<tr><td><ap:ImageCheckBox ID="_chkRepeat" runat="server" Text="Repeat every" Checked='<%# CurrentTrigger.Repeat %>' /></td>
<td><welnoRen:TextBox ID="_txtRepeatInterval" runat="server" Columns="3" Text='<%# GetIntervalText() %>' />
<asp:DropDownList ID="_ddlRepeatInterval" runat="server" DataSource='<%# TimeItems %>' DataTextField="Text" DataValueField="Value" SelectedValue='<%# GetIntervalValue() %>' />
for <welnoRen:TextBox ID="_txtRepeatDuration" runat="server" Columns="3" Text='<%# GetDurationText() %>' />
<asp:DropDownList ID="_ddlRepeatDuration" runat="server" DataSource='<%# TimeItems %>' DataTextField="Text" DataValueField="Value" SelectedValue='<%# GetDurationValue() %>' /></td></tr>
</table>
<welnoRen:OkBar ID="_sb" runat="server" />
<script type="text/javascript">
function updateUI() {
    function on(id) { return document.getElementById(id).checked; }
    function enable(ids, state) { for (var i = 0; i < ids.length; i++) document.getElementById(ids[i]).disabled = !state; }
    enable(['<%= _clpOnce.ClientID %>'], on('<%= _rbOnce.ClientID %>'));
    enable(['<%= _txtDaily.ClientID %>'], on('<%= _rbDaily.ClientID %>'));
    enable(['<%= _txtWeekly.ClientID %>', '<%= _chkWeeklyOne.ClientID %>', '<%= _chkWeeklyTwo.ClientID %>', '<%= _chkWeeklyThree.ClientID %>', '<%= _chkWeeklyFour.ClientID %>',
        '<%= _chkWeeklyFive.ClientID %>', '<%= _chkWeeklySix.ClientID %>', '<%= _chkWeeklySeven.ClientID %>'], on('<%= _rbWeekly.ClientID %>'));
    enable(['<%= _txtRepeatInterval.ClientID %>', '<%= _ddlRepeatInterval.ClientID %>', '<%= _txtRepeatDuration.ClientID %>', '<%= _ddlRepeatDuration.ClientID %>'], on('<%= _chkRepeat.ClientID %>'));
}
</script>
</asp:Content>
