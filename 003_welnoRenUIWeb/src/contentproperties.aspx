<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.contentproperties" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<table class="form">
<tr><td>Name</td><td><asp:TextBox ID="_txtName" runat="server" Text='<%# Content.Name %>' /></td></tr>
<asp:PlaceHolder runat="server" Visible='<%# Content.IsHttpContent %>'>
<tr><td>Address</td><td><welnoRen:UriTextBox ID="_txtUrl" runat="server" Columns="60" Text='<%# Content.FileName %>' /></td></tr>
</asp:PlaceHolder>
<tr><td>File name</td><td><ap:TextBox ID="_txtFileName" runat="server" Columns="60" Text='<%# Content.FileName %>' Visible='<%# Content.IsPersonalizedContent %>' /><asp:PlaceHolder runat="server" Visible='<%# !Content.IsPersonalizedContent %>'><%# HttpUtility.HtmlEncode(Content.FileName) %></asp:PlaceHolder></td></tr>
<tr><td>Size</td><td><%# HttpUtility.HtmlEncode(ContentLength) %></td></tr>
<tr><td>Modified</td><td><%# HttpUtility.HtmlEncode(ContentLastWriteTime) %></td></tr>
<tr><td><welnoRen:HtmlEncoder ID="HtmlEncoder1" runat="server" Text="Type" /></td><td><asp:TextBox ID="_txtType" runat="server" Text='<%# _sContentType %>' Enabled='<%# !Content.IsPersonalizedContent %>' /></td></tr>
<tr><td>Character set</td><td><welnoRen:CharsetDropDown ID="_ddlCharset" runat="server" SelectedValue='<%# _iCodePage.ToString() %>' Enabled='<%# !Content.IsPersonalizedContent %>' /></td></tr>
<tr><td>Encoding</td><td><welnoRen:ContentEncodingDropDown ID="_ddlEncoding" runat="server" SelectedValue='<%# Content.Encoding.ToString() %>' /></td></tr>
<tr><td>Language</td><td><welnoRen:ContentLanguageDropDown ID="_ddlLanguage" runat="server" SelectedValue='<%# Content.LocaleId.ToString() %>' /></td></tr>
<tr><td>Description</td><td><welnoRen:MemoTextBox ID="_txtDescription" runat="server" Text='<%# Content.Description %>' /></td></tr>
<tr><td>Role</td><td>
<ap:ImageRadioButton ID="_rbBody" runat="server" GroupName="role" Text="Message body" Checked='<%# Content.MessageBody %>' Enabled='<%# Content.IsMessageBodyCapable || Content.IsAlternateMessageBodyCapable %>' /><br />
<ap:ImageRadioButton ID="_rbInline" runat="server" GroupName="role" Text="Inline part" Checked='<%# !Content.MessageBody && Content.Disposition == welnoRen.Model.ContentDisposition.Inline %>' /><br />
<ap:ImageRadioButton ID="_rbAttachment" runat="server" GroupName="role" Text="Attachment" Checked='<%# !Content.MessageBody && Content.Disposition != welnoRen.Model.ContentDisposition.Inline %>' />
</td></tr>
<tr><td></td><td>
<ap:ImageCheckBox ID="_chkScript" runat="server" Text="Contains script" Checked='<%# Content.ContainsScript %>' Enabled='<%# Content.IsScriptContainable %>' /><br />
<ap:ImageCheckBox ID="_chkZip" runat="server" Text="Compress to a zip file" Checked='<%# Content.CompressToZip %>' Enabled='<%# Content.IsZipCompressible %>' /><br />
<ap:ImageCheckBox ID="_chkPdf" runat="server" Text="Convert to PDF" Checked='<%# Content.ConvertToPdf %>' Enabled='<%# Content.IsPdfConvertible %>' /><br />
<ap:ImageCheckBox ID="_chkEmbed" runat="server" Text="Embed external images" Checked='<%# Content.EmbedExternalImages %>' Enabled='<%# Content.IsExternalImagesEmbeddable %>' /><br />
<ap:ImageCheckBox ID="_chkAlternate" runat="server" Text="Make a text alternative" Checked='<%# Content.AlternateText %>' Enabled='<%# Content.IsAlternateTextAvailable %>' />
</td></tr>
</table>
<script type="text/javascript">
function updateUI() {
	var body = document.getElementById('<%= _rbBody.ClientID %>').checked;
	document.getElementById('<%= _chkZip.ClientID %>').disabled = body || <%= Content.IsZipCompressible || Content.MessageBody ? "false" : "true" %>;
	document.getElementById('<%= _chkPdf.ClientID %>').disabled = body || <%= Content.IsPdfConvertible || Content.MessageBody ? "false" : "true" %>;
}
</script>
<welnoRen:SaveBar ID="_sb" runat="server" />
</asp:Content>
