<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.datasourcewizarddata" EnableEventValidation="false" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<table class="form">
<tr><td>Tables</td><td>Fields</td></tr>
<tr><td><asp:ListBox ID="_lstTable" runat="server" Rows="8" DataSource='<%# Tables %>' DataTextField="Text" DataValueField="Value" /></td>
<td><asp:ListBox ID="_lstField" runat="server" Rows="8" SelectionMode="Multiple" DataSource='<%# Fields %>' DataTextField="Text" DataValueField="Value" /></td></tr>
<tr><td colspan="2">SQL query</td></tr>
<tr><td colspan="2"><welnoRen:TextBox ID="_txtSql" runat="server" TextMode="MultiLine" Rows="4" Columns="60" Text='<%# GetSelectQuery() %>' /></td></tr>
</table>
<script type="text/javascript">
var lstTable = document.getElementById('<%= _lstTable.ClientID %>');
var lstField = document.getElementById('<%= _lstField.ClientID %>');
function quote(name) {
	return '<%= Prefix %>' + name + '<%= Suffix %>';
}
function updateUI(keepQuery) {
	var fields = lstTable.selectedIndex < 0 ? [] : window[lstTable.options[lstTable.selectedIndex].value] || [];
	lstField.options.length = 0;
	for (var i = 0; i < fields.length; i++)
		lstField.options[i] = new Option(fields[i], fields[i]);
	if (!keepQuery)
		setSqlText();
}
function setSqlText() {
	if (lstTable.selectedIndex < 0)
		return;
	var columns = [];
	for (var i = 0; i < lstField.options.length; i++)
		if (lstField.options[i].selected)
			columns.push(lstField.options[i].value == '*' ? '*' : quote(lstField.options[i].value));
	document.getElementById('<%= _txtSql.ClientID %>').value = 'SELECT ' + (columns.length == 0 || columns.indexOf('*') >= 0 ? '*' : columns.join(', '))
		+ ' FROM ' + quote(lstTable.options[lstTable.selectedIndex].text);
}
</script>
<div class="bb">
<welnoRen:PreviousButton ID="_btPrevious" runat="server" OnClick="_btPrevious_Click" />
<welnoRen:NextButton ID="_btNext" runat="server" OnClick="_btNext_Click" />
<welnoRen:CancelButton ID="_btCancel" runat="server" OnClick="_btCancel_Click" />
</div>
</asp:Content>
