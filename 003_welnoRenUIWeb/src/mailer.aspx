<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.mailer" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<script type="text/javascript">
function refreshUI() { document.getElementById('<%= _divQueues.ClientID %>').style.display = document.getElementById('<%= _rbFollowing.ClientID %>').checked ? 'block' : 'none'; }
function setNever(never, success, failure, delay) { var n = document.getElementById(never).checked; var a = [success, failure, delay]; for (var i = 0; i < a.length; i++) { var c = document.getElementById(a[i]); c.disabled = n; if (n) c.checked = false; } }
function validateControlBetween(ctl, err, msg, min, max) { var v = ctl.value; var ok = /^\d+$/.test(v) && +v >= min && +v <= max; err.innerHTML = ok ? '' : msg; return ok; }
</script>
<welnoRen:Header ID="Header1" runat="server" Text="Outgoing queues" />
<ap:ImageRadioButton ID="_rbAll" runat="server" GroupName="queues" Text="All available queues" Checked='<%# CurrentMailer.OutgoingQueueSubscriptions.AllAvailable %>' /><br />
<ap:ImageRadioButton ID="_rbFollowing" runat="server" GroupName="queues" Text="The following queues" Checked='<%# !CurrentMailer.OutgoingQueueSubscriptions.AllAvailable %>' />
<div id="_divQueues" runat="server">
<asp:Repeater ID="_rptQueues" runat="server" DataSource='<%# CurrentMailer.OutgoingQueueSubscriptions %>'>
<HeaderTemplate><table class="rpt"></HeaderTemplate>
<ItemTemplate><tr class="<%# _cssClass %>"><td><asp:CheckBox ID="_chk" runat="server" Checked='<%# Eval("Subscribed") %>' /></td><td><welnoRen:HtmlEncoder ID="_lbl" runat="server" Text='<%# Eval("Name") %>' /></td></tr></ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
</div>
<welnoRen:Header ID="Header2" runat="server" Text="Delivery" />
<table class="form">
<tr><td>Keep sent messages</td><td><welnoRen:BackupMessageDropDown ID="_ddlSent" runat="server" SelectedValue='<%# CurrentMailer.SaveSentMessages.ToString() %>' /></td></tr>
<tr><td>Keep aborted messages</td><td><welnoRen:BackupMessageDropDown ID="_ddlAborted" runat="server" SelectedValue='<%# CurrentMailer.SaveAbortedMessages.ToString() %>' /></td></tr>
<tr><td>Messages per minute (0: no limit)</td><td><asp:TextBox ID="_txtThrottleMessagePerMinute" runat="server" Columns="6" Text='<%# CurrentMailer.MaximumMessagesPerMinute %>' /> <asp:Label ID="_lblThrottleMessagePerMinuteError" runat="server" CssClass="error" /></td></tr>
<tr><td>Retries</td><td><asp:TextBox ID="_txtRetriesMax" runat="server" Columns="4" Text='<%# CurrentMailer.MaximumRetries %>' /> <asp:Label ID="_lblRetriesMaxError" runat="server" CssClass="error" /></td></tr>
<tr><td>First retry after (minutes)</td><td><asp:TextBox ID="_txtRetriesFirstRetryInterval" runat="server" Columns="4" Text='<%# CurrentMailer.FirstRetryInterval %>' /> <asp:Label ID="_lblRetriesFirstRetryIntervalError" runat="server" CssClass="error" /></td></tr>
<tr><td>Second retry after (minutes)</td><td><asp:TextBox ID="_txtRetriesSecondRetryInterval" runat="server" Columns="4" Text='<%# CurrentMailer.SecondRetryInterval %>' /> <asp:Label ID="_lblRetriesSecondRetryIntervalError" runat="server" CssClass="error" /></td></tr>
<tr><td>Next retries every (minutes)</td><td><asp:TextBox ID="_txtRetriesSubsequentRetryInterval" runat="server" Columns="4" Text='<%# CurrentMailer.SubsequentRetryInterval %>' /> <asp:Label ID="_lblRetriesSubsequentRetryIntervalError" runat="server" CssClass="error" /></td></tr>
</table>
<welnoRen:Header ID="Header3" runat="server" Text="Delivery notifications" />
<ap:ImageCheckBox ID="_chkNever" runat="server" Text="Never" Checked='<%# Never %>' />
<ap:ImageCheckBox ID="_chkSuccess" runat="server" Text="On success" Checked='<%# Success %>' Enabled='<%# !Never %>' />
<ap:ImageCheckBox ID="_chkFailure" runat="server" Text="On failure" Checked='<%# Failure %>' Enabled='<%# !Never %>' />
<ap:ImageCheckBox ID="_chkDelay" runat="server" Text="On delay" Checked='<%# Delay %>' Enabled='<%# !Never %>' /><br />
<welnoRen:HtmlEncoder ID="HtmlEncoder3" runat="server" Text="Return" />
<ap:ImageRadioButton ID="_rbHeader" runat="server" GroupName="returned" Text="Headers only" Checked='<%# CurrentMailer.ReturnedMessage == welnoRen.Model.ReturnedMessage.HeaderOnly %>' />
<ap:ImageRadioButton ID="_rbMessage" runat="server" GroupName="returned" Text="Entire message" Checked='<%# CurrentMailer.ReturnedMessage != welnoRen.Model.ReturnedMessage.HeaderOnly %>' /><br />
<asp:CheckBox ID="_chkCreateDsn" runat="server" Text="Create a notification for aborted messages" Checked='<%# CurrentMailer.CreateDsnForAbortedMessages %>' />
<welnoRen:SaveBar ID="_sb" runat="server" />
<script type="text/javascript">refreshUI();</script>
</asp:Content>
