<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.listcheckaddr" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<table class="form">
<tr><td>Field holding the addresses</td><td><asp:DropDownList ID="_ddlFields" runat="server" DataSource='<%# WritableFieldsItems %>' DataTextField="Text" DataValueField="Value" /></td></tr>
<tr><td></td><td><ap:ImageCheckBox ID="_chkEmpty" runat="server" Text="Take an empty field as valid" Checked='<%# _ignoreEmpty %>' /></td></tr>
<tr><td valign="top">Records whose address is not valid</td><td>
<asp:RadioButton ID="_rbDelete" runat="server" GroupName="action" Text="Delete them" onclick="SetUpdateFieldsVisibility()" /><br />
<asp:RadioButton ID="_rbUpdate" runat="server" GroupName="action" Text="Set a field" onclick="SetUpdateFieldsVisibility()" /><br />
<span id="spaUpdate">
<asp:DropDownList ID="_ddlUpdFields" runat="server" DataSource='<%# WritableFieldsItems %>' DataTextField="Text" DataValueField="Value" /> to
<span id="spaString"><asp:TextBox ID="_txtString" runat="server" Columns="30" Text='<%# StringValue %>' /></span>
<span id="spaNumeric"><asp:TextBox ID="_txtNumeric" runat="server" Columns="10" Text='<%# NumericValue.ToString() %>' /></span>
<span id="spaDate"><welnoRen:CalendarTime ID="_cltDate" runat="server" SelectedDateTime='<%# DateValue %>' /></span>
<span id="spaBoolean"><asp:ListBox ID="_lstBool" runat="server" Rows="2" DataSource='<%# BoolItems %>' DataTextField="Text" DataValueField="Value" SelectedIndex='<%# BoolValueIndex %>' /></span>
<br /></span>
<asp:RadioButton ID="_rbEdit" runat="server" GroupName="action" Text="Let me edit them" onclick="SetUpdateFieldsVisibility()" />
</td></tr>
</table>
<script type="text/javascript">
// The type of a field, from the name and type pairs of listcheckaddrArr.
function fieldType(name) {
	for (var i = 0; i + 1 < listcheckaddrArr.length; i += 2)
		if (listcheckaddrArr[i] == name) return listcheckaddrArr[i + 1];
	return '';
}
// The value to set is asked only when a field is set, with the editor of the field's type.
function SetUpdateFieldsVisibility() {
	var update = document.getElementById('<%= _rbUpdate.ClientID %>');
	document.getElementById('spaUpdate').style.display = update != null && update.checked ? '' : 'none';
	var type = fieldType(document.getElementById('<%= _ddlUpdFields.ClientID %>').value);
	document.getElementById('spaString').style.display = type == 'String' || type == 'Memo' ? '' : 'none';
	document.getElementById('spaNumeric').style.display = type == 'Numeric' ? '' : 'none';
	document.getElementById('spaDate').style.display = type == 'Date' || type == 'Time' ? '' : 'none';
	document.getElementById('spaBoolean').style.display = type == 'Boolean' ? '' : 'none';
}
function AutoSelectUpdateColumn() {
	SetUpdateFieldsVisibility();
}
</script>
<div class="bb">
<welnoRen:NextButton ID="_btNext" runat="server" OnClick="_btNext_Click" />
<welnoRen:CancelButton ID="_btCancel" runat="server" OnClick="_btCancel_Click" />
</div>
</asp:Content>
