<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.contenthttpposted" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Resource='<%# HeaderResource %>' Icon='<%# Icon %>' />
<table class="form">
<tr><td>Sent by</td><td><asp:ListBox ID="_lstMethods" runat="server" Rows="2" DataSource='<%# Methods %>' DataTextField="Text" DataValueField="Value" SelectedValue='<%# Data.Method.ToString() %>' /></td></tr>
<tr><td colspan="2"><ap:ImageRadioButton ID="_rbSingleField" runat="server" GroupName="kind" Text="One field" Checked='<%# !(Data is welnoRen.Model.Contents.HttpContentDataFieldSet) %>' /></td></tr>
<tr id="trSingle"><td></td><td>
<table class="form">
<tr><td>Name</td><td><asp:TextBox ID="_txtName" runat="server" Text='<%# SingleFieldName %>' /></td></tr>
<tr><td>Value</td><td><asp:ListBox ID="_lstSingleFieldValues" runat="server" Rows="4" DataSource='<%# SingleFieldValues %>' DataTextField="Label" DataValueField="Type" SelectedValue='<%# SingleFieldSelectedValue %>' /></td></tr>
<tr id="trRecord"><td>List field</td><td>
<asp:RadioButton ID="_rbPredefinedRecord" runat="server" GroupName="record" Checked='<%# !RecordFieldIsCustomOne %>' /><asp:DropDownList ID="_ddlRecord" runat="server" DataSource='<%# RecordFields %>' DataTextField="Name" DataValueField="Name" /><br />
<asp:RadioButton ID="_rbCustomRecord" runat="server" GroupName="record" Checked='<%# RecordFieldIsCustomOne %>' /><asp:TextBox ID="_txtRecord" runat="server" Text='<%# RecordFieldCustomValue %>' />
</td></tr>
<tr id="trSession"><td>Session item</td><td><asp:TextBox ID="_txtSession" runat="server" Text='<%# SessionItemString %>' /></td></tr>
<tr id="trServer"><td>Server variable</td><td><asp:ListBox ID="_lstServerVariable" runat="server" Rows="2" DataSource='<%# ServerVariableValues %>' DataTextField="Text" DataValueField="Value" SelectedValue='<%# ServerVariableSelectedValue %>' /></td></tr>
<tr id="trConstant"><td>Constant</td><td><asp:TextBox ID="_txtConstant" runat="server" Text='<%# ConstantValueString %>' /></td></tr>
</table>
</td></tr>
<tr><td colspan="2"><ap:ImageRadioButton ID="_rbFieldSet" runat="server" GroupName="kind" Text="A set of fields" Checked='<%# Data is welnoRen.Model.Contents.HttpContentDataFieldSet %>' /></td></tr>
<tr id="trFieldSet"><td></td><td>
<table class="form">
<tr><td>Name prefix</td><td><asp:TextBox ID="_txtPrefix" runat="server" Text='<%# FieldSetPrefix %>' /></td></tr>
<tr><td>Values</td><td><asp:ListBox ID="_lstFieldSetValues" runat="server" Rows="3" DataSource='<%# FieldSetValues %>' DataTextField="Label" DataValueField="Type" SelectedValue='<%# FieldSetSelectedValue %>' /></td></tr>
</table>
</td></tr>
</table>
<script type="text/javascript">
function updateUI() {
	var single = document.getElementById('<%= _rbSingleField.ClientID %>').checked;
	document.getElementById('trSingle').style.display = single ? '' : 'none';
	document.getElementById('trFieldSet').style.display = single ? 'none' : '';
	var kind = document.getElementById('<%= _lstSingleFieldValues.ClientID %>').value;
	document.getElementById('trRecord').style.display = kind == 'RecordField' ? '' : 'none';
	document.getElementById('trSession').style.display = kind == 'SessionItem' ? '' : 'none';
	document.getElementById('trServer').style.display = kind == 'ServerVariable' ? '' : 'none';
	document.getElementById('trConstant').style.display = kind == 'Constant' ? '' : 'none';
}
function autoSelect(ctrl) {
	document.getElementById(ctrl.id == '<%= _txtRecord.ClientID %>' ? '<%= _rbCustomRecord.ClientID %>' : '<%= _rbPredefinedRecord.ClientID %>').checked = true;
}
updateUI();
</script>
<welnoRen:OkBar ID="_sb" runat="server" />
</asp:Content>
