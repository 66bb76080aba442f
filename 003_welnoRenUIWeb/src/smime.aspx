<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.smime" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<table class="form">
<tr><td colspan="2"><ap:ImageCheckBox ID="_chkSign" runat="server" Text="Sign the messages" Checked='<%# CurrentSmime.IsSigned() %>' /></td></tr>
<tr><td></td><td><ap:ImageRadioButton ID="_rbClear" runat="server" GroupName="signature" Text="Clear signature" Checked='<%# CurrentSmime.IsClearSignature() %>' />
<ap:ImageRadioButton ID="_rbOpaque" runat="server" GroupName="signature" Text="Opaque signature" Checked='<%# CurrentSmime.IsOpaqueSignature() %>' /></td></tr>
<tr><td><welnoRen:HtmlEncoder ID="HtmlEncoder1" runat="server" Text="When a message cannot be signed" /></td>
<td><asp:DropDownList ID="_ddlSignFailure" runat="server" DataSource='<%# InvalidActions %>' DataTextField="Key" DataValueField="Value" SelectedValue='<%# ((int)CurrentSmime.SignFailure).ToString() %>' /></td></tr>
<tr><td colspan="2"><ap:ImageCheckBox ID="_chkEncrypt" runat="server" Text="Encrypt the messages" Checked='<%# CurrentSmime.Encrypted %>' /></td></tr>
<tr><td>Algorithm</td><td><asp:DropDownList ID="_ddlEncryptionAlgorithm" runat="server" DataSource='<%# Algorithms %>' DataTextField="Key" DataValueField="Value" SelectedValue='<%# ((int)CurrentSmime.MessageEncryption).ToString() %>' /></td></tr>
<tr><td>When a message cannot be encrypted</td><td><asp:DropDownList ID="_ddlEncryptFailure" runat="server" DataSource='<%# InvalidActions %>' DataTextField="Key" DataValueField="Value" SelectedValue='<%# ((int)CurrentSmime.EncryptFailure).ToString() %>' /></td></tr>
</table>
<welnoRen:SaveBar ID="_sb" runat="server" />
</asp:Content>
