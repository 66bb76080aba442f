<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.actionreply" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Icon='<%# GetHeaderIcon() %>' Text='<%# GetHeaderText() %>' HelpID="rule.action.reply" />
<div><asp:RadioButton ID="_rbText" runat="server" GroupName="reply" Text="Reply with this text:" /></div>
<div id="replyText"><welnoRen:TextArea ID="_txtText" runat="server" Rows="8" Columns="70" />
<div><asp:CheckBox ID="_chkOriginal" runat="server" Text="Quote the received message" /></div></div>
<div><asp:RadioButton ID="_rbTemplate" runat="server" GroupName="reply" Text="Reply with a message file (.eml) of the mailing:" /></div>
<div id="replyTemplate"><welnoRen:WelnorenFileBrowser ID="_fb" runat="server" MultiSelection="false" /></div>
<div><asp:CheckBox ID="_chkOnce" runat="server" Text="Reply only once to each sender" /></div>
<welnoRen:SaveBar ID="_sb" runat="server" />
<script type="text/javascript">
function updateUI() {
    var text = document.getElementById('<%= _rbText.ClientID %>').checked;
    document.getElementById('replyText').style.display = text ? '' : 'none';
    document.getElementById('replyTemplate').style.display = text ? 'none' : '';
}
updateUI();
</script>
</asp:Content>
