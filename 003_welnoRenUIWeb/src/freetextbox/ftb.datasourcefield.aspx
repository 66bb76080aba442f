<%@ Page Language="C#" MasterPageFile="~/_popup.master" Inherits="welnoRen.UI.Web.FreeTextBox.ftb_datasourcefield" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<table class="form">
<tr><td>Field</td><td><asp:ListBox ID="_lstFields" runat="server" Rows="8" DataSource='<%# Columns %>' DataTextField="Key" DataValueField="Value" /></td></tr>
<tr><td>Value when empty</td><td><asp:TextBox ID="_txtDefault" runat="server" /></td></tr>
<tr><td>Inserted</td><td><welnoRen:TextArea ID="_txtScript" runat="server" Rows="4" Columns="40" /></td></tr>
</table>
<welnoRen:OkButton ID="_btOk" runat="server" /> <welnoRen:CancelButton ID="_btCancel" runat="server" />
<script type="text/javascript">
var ftb = window.opener ? window.opener.ftb : null;
function rolloverServerControl_KeyPress(e, script) {
	if (e.keyCode == 13) eval(script);
}
// A field of the list is "{Name}"; with a value for when it is empty, a script writes one or the other.
function updateScriptEdit() {
	var list = document.getElementById('<%= _lstFields.ClientID %>');
	if (list.selectedIndex < 0) return;
	var field = '{' + list.options[list.selectedIndex].value.replace(/"/g, '') + '}';
	var empty = document.getElementById('<%= _txtDefault.ClientID %>').value.replace(/"/g, '""');
	document.getElementById('<%= _txtScript.ClientID %>').value = empty == '' ? field
		: '\x3c% If "' + field + '" = "" Then Response.Write "' + empty + '" Else Response.Write "' + field + '" End If %\x3e';
}
function saveScriptAndExit() {
	var script = document.getElementById('<%= _txtScript.ClientID %>').value;
	if (ftb && script != '') {
		if (script.indexOf('\x3c%') == 0) ftb.insertElement(ftb.getScriptImageElement(ftb.addScript(script)), false);
		else ftb.insertHtml(script);
	}
	window.close();
}
if (<%= EditMode ? "true" : "false" %> && ftb) {
	var name = ftb.getSelectedDataSourceField(true), list = document.getElementById('<%= _lstFields.ClientID %>');
	for (var i = 0; i < list.options.length; i++)
		if (list.options[i].value.replace(/"/g, '') == name) list.selectedIndex = i;
}
updateScriptEdit();
</script>
</asp:Content>
