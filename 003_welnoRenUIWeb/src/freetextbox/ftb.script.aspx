<%@ Page Language="C#" MasterPageFile="~/_popup.master" Inherits="welnoRen.UI.Web.FreeTextBox.ftb_script" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<p>Script (VBScript, run when the message is made)</p>
<welnoRen:TextArea ID="_txtScript" runat="server" Rows="12" Columns="50" />
<welnoRen:OkButton ID="_btOk" runat="server" /> <welnoRen:CancelButton ID="_btCancel" runat="server" />
<script type="text/javascript">
var ftb = window.opener ? window.opener.ftb : null;
function rolloverServerControl_KeyPress(e, script) {
	if (e.keyCode == 13 && !e.shiftKey && e.target.tagName != 'TEXTAREA') eval(script);
}
// The script is put in "<% %>" when it has no delimiters of its own.
function returnString(box) {
	var script = box.value;
	if (ftb && script != '') {
		if (script.indexOf('\x3c%') < 0) script = '\x3c% ' + script + ' %\x3e';
		ftb.insertElement(ftb.getScriptImageElement(ftb.addScript(script)), false);
	}
	window.close();
}
</script>
<asp:Literal ID="_ltlScript" runat="server" />
</asp:Content>
