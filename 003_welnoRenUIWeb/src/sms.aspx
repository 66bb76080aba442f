<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.sms" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<script type="text/javascript">
function updateCtrls() { document.getElementById('separator').style.display = document.getElementById('<%= _rbLocSubjectBody.ClientID %>').checked ? '' : 'none'; }
</script>
<table class="form">
<tr><td>Place the SMS text in</td><td>
<ap:ImageRadioButton ID="_rbLocSubject" runat="server" GroupName="location" Text="The subject" Checked='<%# CurrentSms.Location == welnoRen.Model.SmsLocation.Subject %>' /><br />
<ap:ImageRadioButton ID="_rbLocBody" runat="server" GroupName="location" Text="The body" Checked='<%# CurrentSms.Location == welnoRen.Model.SmsLocation.Body %>' /><br />
<ap:ImageRadioButton ID="_rbLocSubjectBody" runat="server" GroupName="location" Text="The subject and the body" Checked='<%# CurrentSms.Location == welnoRen.Model.SmsLocation.SubjectAndBody %>' /></td></tr>
<tr id="separator"><td>Between subject and body</td><td>
<ap:ImageRadioButton ID="_rbSepSpace" runat="server" GroupName="separator" Text="A space" Checked='<%# CurrentSms.Separator != welnoRen.Model.SmsSeparator.CarriageReturn %>' /><br />
<ap:ImageRadioButton ID="_rbSepLineBreak" runat="server" GroupName="separator" Text="A line break" Checked='<%# CurrentSms.Separator == welnoRen.Model.SmsSeparator.CarriageReturn %>' /></td></tr>
</table>
<welnoRen:SaveBar ID="_sb" runat="server" />
<script type="text/javascript">updateCtrls();</script>
</asp:Content>
