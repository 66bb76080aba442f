<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.conditionsmime" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Icon='<%# GetHeaderIcon() %>' Text='<%# GetHeaderText() %>' HelpID='<%# GetConditionHelpID() %>' />
<div><ap:ImageCheckBox ID="_chkSigned" runat="server" Text="The message is signed" Checked='<%# Condition.Signed %>' /></div>
<div><ap:ImageCheckBox ID="_chkEncrypted" runat="server" Text="The message is encrypted" Checked='<%# Condition.Encrypted %>' /></div>
<welnoRen:SaveBar ID="_sb" runat="server" />
</asp:Content>
