<%@ Page Language="C#" MasterPageFile="~/_popup.master" Inherits="welnoRen.UI.Web.FreeTextBox.ftb_table" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<table class="form">
<tr><td>Rows</td><td><input type="text" id="txtRows" size="4" value="2" /></td></tr>
<tr><td>Columns</td><td><input type="text" id="txtColumns" size="4" value="2" /></td></tr>
<tr><td>Width</td><td><input type="text" id="txtWidth" size="6" value="100%" /></td></tr>
<tr><td>Border</td><td><input type="text" id="txtBorder" size="4" value="1" /></td></tr>
<tr><td>Cell padding</td><td><input type="text" id="txtPadding" size="4" value="2" /></td></tr>
</table>
<welnoRen:OkButton ID="_btOk" runat="server" OnClientClick="insertTable(); return false;" /> <welnoRen:CancelButton ID="_btCancel" runat="server" OnClientClick="window.close(); return false;" />
<script type="text/javascript">
var ftb = window.opener ? window.opener.ftb : null;
function value(id) {
	return document.getElementById(id).value;
}
function load() {
	document.getElementById('txtRows').focus();
}
function insertTable() {
	var rows = parseInt(value('txtRows'), 10) || 1, columns = parseInt(value('txtColumns'), 10) || 1;
	var table = document.createElement('table');
	if (value('txtWidth') != '') table.setAttribute('width', value('txtWidth'));
	table.setAttribute('border', value('txtBorder'));
	table.setAttribute('cellpadding', value('txtPadding'));
	for (var r = 0; r < rows; r++) {
		var row = table.insertRow(-1);
		for (var c = 0; c < columns; c++) row.insertCell(-1).innerHTML = '&nbsp;';
	}
	if (ftb) ftb.insertElement(table, false);
	window.close();
}
</script>
</asp:Content>
