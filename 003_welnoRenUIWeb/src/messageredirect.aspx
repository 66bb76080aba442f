<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.messageredirect" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<p><asp:Label ID="_lblRedirectText" runat="server" Text="The selected messages are sent again to the address below." /></p>
<table class="form">
<tr><td><asp:Label ID="_lblReceiver" runat="server" Text="Receiver" AssociatedControlID="_txtReceiver" /></td><td><welnoRen:EmailTextBox ID="_txtReceiver" runat="server" /></td></tr>
</table>
<welnoRen:SendButton ID="_btSend" runat="server" OnClick="_btSend_Click" /> <welnoRen:CancelButton ID="_btCancel" runat="server" />
</asp:Content>
