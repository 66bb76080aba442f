<%@ Page Language="C#" MasterPageFile="~/_popup.master" Inherits="welnoRen.UI.Web.FreeTextBox.ftb_image" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<input type="hidden" id="_ihState" runat="server" value='<%# ImageProperties.State %>' />
<table class="form">
<tr><td>Image</td><td><asp:TextBox ID="_txtSource" runat="server" Columns="30" Text='<%# ImageProperties.Source %>' onchange="showImage()" /> <welnoRen:RollOverButton ID="_btSelect" runat="server" Text="Browse" OnClick="_btSelect_Click" /></td></tr>
<tr><td>Title</td><td><asp:TextBox ID="_txtTitle" runat="server" Text='<%# ImageProperties.Title %>' /></td></tr>
<tr><td>Alternative text</td><td><asp:TextBox ID="_txtAlternate" runat="server" Text='<%# ImageProperties.Alternate %>' /></td></tr>
</table>
<welnoRen:Header ID="Header2" runat="server" Text="Layout" />
<table class="form">
<tr><td>Alignment</td><td><asp:DropDownList ID="_ddlAlignment" runat="server" DataSource='<%# AlignmentItems %>' DataTextField="Text" DataValueField="Value" SelectedValue='<%# ImageProperties.Alignment ?? string.Empty %>' /></td></tr>
<tr><td>Border</td><td><asp:TextBox ID="_txtBorder" runat="server" Columns="4" Text='<%# ImageProperties.Border %>' /></td></tr>
</table>
<welnoRen:Header ID="Header3" runat="server" Text="Size and spacing" />
<table class="form">
<tr><td>Width</td><td><asp:TextBox ID="_txtWidth" runat="server" Columns="4" Text='<%# ImageProperties.Width %>' /></td><td>Height</td><td><asp:TextBox ID="_txtHeight" runat="server" Columns="4" Text='<%# ImageProperties.Height %>' /></td></tr>
<tr><td>Horizontal space</td><td><asp:TextBox ID="_txtHSpace" runat="server" Columns="4" Text='<%# ImageProperties.HSpace %>' /></td><td>Vertical space</td><td><asp:TextBox ID="_txtVSpace" runat="server" Columns="4" Text='<%# ImageProperties.VSpace %>' /></td></tr>
</table>
<p><img id="imgPreview" alt="" style="max-width:200px;max-height:120px" /></p>
<welnoRen:OkButton ID="_btOk" runat="server" /> <welnoRen:CancelButton ID="_btCancel" runat="server" />
<script type="text/javascript">
var ftb = window.opener ? window.opener.ftb : null;
function field(id) {
	return document.getElementById(id);
}
function rolloverServerControl_KeyPress(e, script) {
	if (e.keyCode == 13) eval(script);
}
// The image as the content shows it: file.aspx finds it beside the content named in this page's address.
function showImage() {
	var source = field('<%= _txtSource.ClientID %>').value;
	field('imgPreview').src = source == '' ? '' : '../file.aspx?type=rel&q=' + encodeURIComponent(source);
}
function onOk() {
	var img = document.createElement('img'), attributes = {
		src: '<%= _txtSource.ClientID %>', title: '<%= _txtTitle.ClientID %>', alt: '<%= _txtAlternate.ClientID %>',
		align: '<%= _ddlAlignment.ClientID %>', border: '<%= _txtBorder.ClientID %>', width: '<%= _txtWidth.ClientID %>',
		height: '<%= _txtHeight.ClientID %>', hspace: '<%= _txtHSpace.ClientID %>', vspace: '<%= _txtVSpace.ClientID %>'
	};
	for (var name in attributes)
		if (field(attributes[name]).value != '') img.setAttribute(name, field(attributes[name]).value);
	if (ftb && img.getAttribute('src')) ftb.insertElement(img, false);
	window.close();
	return false;
}
// Opened on an image of the content: its attributes fill the form, and OK replaces it.
if (ftb && field('<%= _ihState.ClientID %>').value == '') {
	var text = ftb.textArea.value, start = text.lastIndexOf('<img', ftb.textArea.selectionStart), end = text.indexOf('>', start);
	if (start >= 0 && end >= ftb.textArea.selectionStart - 1) {
		var holder = document.createElement('div'), names = { src: '<%= _txtSource.ClientID %>', title: '<%= _txtTitle.ClientID %>',
			alt: '<%= _txtAlternate.ClientID %>', align: '<%= _ddlAlignment.ClientID %>', border: '<%= _txtBorder.ClientID %>', width: '<%= _txtWidth.ClientID %>',
			height: '<%= _txtHeight.ClientID %>', hspace: '<%= _txtHSpace.ClientID %>', vspace: '<%= _txtVSpace.ClientID %>' };
		holder.innerHTML = text.substring(start, end + 1);
		for (var name in names)
			if (holder.firstChild.getAttribute(name) != null) field(names[name]).value = holder.firstChild.getAttribute(name);
		ftb.textArea.selectionStart = start;
		ftb.textArea.selectionEnd = end + 1;
	}
	field('<%= _ihState.ClientID %>').value = 'open';
}
showImage();
</script>
</asp:Content>
