<%@ Page Language="C#" MasterPageFile="~/_popup.master" Inherits="welnoRen.UI.Web.FreeTextBox.ftb_link" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<table class="form">
<tr><td>Address</td><td><welnoRen:InternetProtocolsDropDownList ID="_ddlProto" runat="server" /> <welnoRen:TextBox ID="txtHref" runat="server" Columns="40" /></td></tr>
<tr><td></td><td><asp:CheckBox ID="chkTracked" runat="server" Text="Track the clicks on this link" Checked="true" /></td></tr>
<tr><td><welnoRen:HtmlEncoder ID="HtmlEncoder1" runat="server" Text="Tracking id" /></td><td><welnoRen:TextBox ID="txtTrkId" runat="server" /></td></tr>
</table>
<welnoRen:Note ID="Note1" runat="server" Text="The selected text becomes the text of the link." />
<welnoRen:OkButton ID="_btOk" runat="server" /> <welnoRen:CancelButton ID="_btCancel" runat="server" />
<script type="text/javascript">
var ftb = window.opener ? window.opener.ftb : null, linkText = null;
function closePopup() {
	window.close();
}
function setTxtTrkActivation() {
	document.getElementById('<%= txtTrkId.ClientID %>').disabled = !document.getElementById('<%= chkTracked.ClientID %>').checked;
}
// The address with the chosen protocol in front when it has none of its own.
function getHref() {
	var proto = document.getElementById('<%= _ddlProto.ClientID %>'), href = document.getElementById('<%= txtHref.ClientID %>').value;
	return /^[a-z]+:/i.test(href) ? href : proto.value + href;
}
function insertLink() {
	var href = document.getElementById('<%= txtHref.ClientID %>').value;
	if (href == '') {
		alert('Enter the address of the link.');
		return false;
	}
	href = getHref();
	var link = document.createElement('a'), trkId = document.getElementById('<%= txtTrkId.ClientID %>').value;
	link.setAttribute('href', href);
	if (!document.getElementById('<%= chkTracked.ClientID %>').checked) link.setAttribute('<%= TrackAttribute %>', '<%= NoTrackAttributeValue %>');
	else if (trkId != '') link.setAttribute('<%= TrackAttribute %>', trkId);
	link.appendChild(document.createTextNode(''));
	var html = link.outerHTML, text = linkText != null ? linkText : ftb.getSelection();
	ftb.insertHtml(html.replace('></a>', '>' + (text != '' ? text : href) + '</a>'));
	return true;
}
// Editing a link: the cursor is in its opening tag.
function load() {
	if (!ftb) return;
	var text = ftb.textArea.value, start = text.lastIndexOf('<a ', ftb.textArea.selectionStart), end = text.indexOf('>', start);
	if (start < 0 || end < ftb.textArea.selectionStart - 1) return;
	var holder = document.createElement('div');
	holder.innerHTML = text.substring(start, end + 1) + '</a>';
	var link = holder.firstChild, track = link.getAttribute('<%= TrackAttribute %>');
	document.getElementById('<%= txtHref.ClientID %>').value = link.getAttribute('href') || '';
	document.getElementById('<%= chkTracked.ClientID %>').checked = track != '<%= NoTrackAttributeValue %>';
	document.getElementById('<%= txtTrkId.ClientID %>').value = track != null && track != '<%= NoTrackAttributeValue %>' ? track : '';
	var close = text.indexOf('</a>', end);
	if (close >= 0) linkText = text.substring(end + 1, close);
	ftb.textArea.selectionStart = start;
	ftb.textArea.selectionEnd = close < 0 ? end + 1 : close + 4;
}
</script>
</asp:Content>
