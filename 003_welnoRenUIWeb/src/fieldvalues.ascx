<%@ Control Language="C#" Inherits="welnoRen.UI.Web._fieldvalues" %>
<input type="hidden" id="_ihType" runat="server" />
<input type="hidden" id="_ihValueClass" runat="server" />
<input type="hidden" id="_ihDynamicValueType" runat="server" />
<div id="<%= ClientID %>_string"><welnoRen:TextBox ID="_txtString" runat="server" Columns="40" Text='<%# StringValue %>' /></div>
<div id="<%= ClientID %>_numeric"><welnoRen:TextBox ID="_txtNumeric" runat="server" Columns="12" Text='<%# NumericValue.ToString() %>' /></div>
<div id="<%= ClientID %>_date"><welnoRen:CalendarPopup ID="_clpDate" runat="server" SelectedDate='<%# DateValue %>' /></div>
<div id="<%= ClientID %>_bool"><asp:ListBox ID="_lstBool" runat="server" Rows="1" DataSource='<%# BoolItems %>' DataTextField="Text" DataValueField="Value" SelectedIndex='<%# BoolValueIndex %>' /></div>
<table id="_tblHeader" runat="server">
<tr><td><asp:RadioButton ID="_rbPredef" runat="server" GroupName="header" Text="the header" Checked='<%# !(Value is welnoRen.Model.HeaderFieldValue) || HeaderStringItems.FindByValue(((welnoRen.Model.HeaderFieldValue)Value).Field) != null %>' /></td>
<td><asp:DropDownList ID="_ddlStringHeaders" runat="server" DataSource='<%# HeaderStringItems %>' DataTextField="Text" DataValueField="Value" SelectedIndex='<%# GetSelIndex(_ddlStringHeaders) %>' />
<asp:DropDownList ID="_ddlNumericHeaders" runat="server" DataSource='<%# HeaderNumericItems %>' DataTextField="Text" DataValueField="Value" SelectedIndex='<%# GetSelIndex(_ddlNumericHeaders) %>' />
<asp:DropDownList ID="_ddlDateHeaders" runat="server" DataSource='<%# HeaderDateItems %>' DataTextField="Text" DataValueField="Value" SelectedIndex='<%# GetSelIndex(_ddlDateHeaders) %>' />
<asp:DropDownList ID="_ddlBooleanHeaders" runat="server" DataSource='<%# HeaderBooleanItems %>' DataTextField="Text" DataValueField="Value" /></td></tr>
<tr><td><asp:RadioButton ID="_rbCustom" runat="server" GroupName="header" Text="the header named" Checked='<%# Value is welnoRen.Model.HeaderFieldValue && HeaderStringItems.FindByValue(((welnoRen.Model.HeaderFieldValue)Value).Field) == null %>' /></td>
<td><welnoRen:TextBox ID="_txtHeaders" runat="server" Columns="30" Text='<%# Value is welnoRen.Model.HeaderFieldValue ? ((welnoRen.Model.HeaderFieldValue)Value).Field : "" %>' /></td></tr>
</table>
<script type="text/javascript">
// Shows the input of the kind of value chosen (class name of the value, data type of the field,
// type of a dynamic value) and keeps them in the hidden fields that the control reads back.
function fieldValuesShow(valueClass, dataType, dynType) {
    var id = '<%= ClientID %>';
    document.getElementById('<%= _ihValueClass.ClientID %>').value = valueClass;
    document.getElementById('<%= _ihType.ClientID %>').value = dataType;
    document.getElementById('<%= _ihDynamicValueType.ClientID %>').value = dynType;
    var kind = valueClass.replace('welnoRen.Model.', '');
    document.getElementById(id + '_string').style.display = kind == 'StringConstantValue' || kind == 'BodyFieldValue' ? '' : 'none';
    document.getElementById(id + '_numeric').style.display = kind == 'NumericConstantValue' ? '' : 'none';
    document.getElementById(id + '_date').style.display = kind == 'DateTimeConstantValue' ? '' : 'none';
    document.getElementById(id + '_bool').style.display = kind == 'BooleanConstantValue' ? '' : 'none';
    document.getElementById('<%= _tblHeader.ClientID %>').style.display = kind == 'HeaderFieldValue' ? '' : 'none';
    var lists = { String: '<%= _ddlStringHeaders.ClientID %>', Memo: '<%= _ddlStringHeaders.ClientID %>', Numeric: '<%= _ddlNumericHeaders.ClientID %>',
        Date: '<%= _ddlDateHeaders.ClientID %>', DateTime: '<%= _ddlDateHeaders.ClientID %>', Boolean: '<%= _ddlBooleanHeaders.ClientID %>' };
    var all = ['<%= _ddlStringHeaders.ClientID %>', '<%= _ddlNumericHeaders.ClientID %>', '<%= _ddlDateHeaders.ClientID %>', '<%= _ddlBooleanHeaders.ClientID %>'];
    for (var i = 0; i < all.length; i++) document.getElementById(all[i]).style.display = all[i] == lists[dataType] ? '' : 'none';
}
// The page's lists: fieldValuesForm names its field list (or gives the field's type), its list of
// relations and its list of kinds of value, the hidden fields keeping the choices, and for each
// data type the relations, the kinds of value (class name, label) and their dynamic types.
function fvById(id) { return id ? document.getElementById(id) : null; }
function fieldType() {
    var f = fieldValuesForm, list = fvById(f.fields);
    return (list ? f.fieldTypes[list.selectedIndex] : f.type) || 'Invalid';
}
function onFieldsChange() {
    var f = fieldValuesForm, t = fieldType(), rel = fvById(f.relations), val = fvById(f.values);
    var relations = f.relationLists[t] || [], values = f.valueLists[t] || [], dyns = f.dynLists[t] || [];
    var relation = fvById(f.relation).value, valueClass = fvById(f.valueClass).value, dyn = fvById(f.dyn).value;
    if (rel) {
        rel.options.length = 0;
        for (var i = 0; i < relations.length; i += 2) rel.options.add(new Option(relations[i + 1], relations[i], relations[i] == relation, relations[i] == relation));
    }
    val.options.length = 0;
    for (var i = 0; i < values.length; i += 2) val.options.add(new Option(values[i + 1], i / 2, values[i] == valueClass && dyns[i / 2] == dyn, values[i] == valueClass && dyns[i / 2] == dyn));
    onRelationsChange();
}
function onRelationsChange() {
    var f = fieldValuesForm, rel = fvById(f.relations);
    if (rel) {
        var r = rel.selectedIndex >= 0 ? rel.options[rel.selectedIndex].value : '';
        fvById(f.relation).value = r;
        fvById(f.valueRow).style.display = r == 'IsNull' || r == 'IsNotNull' ? 'none' : '';
    }
    onValuesChange();
}
function onValuesChange() {
    var f = fieldValuesForm, t = fieldType(), val = fvById(f.values), i = val.selectedIndex;
    if (i < 0) { if (val.options.length == 0) return; i = val.selectedIndex = 0; }
    var values = f.valueLists[t], dyns = f.dynLists[t];
    fvById(f.valueClass).value = values[2 * i];
    fvById(f.dyn).value = dyns[i];
    fieldValuesShow(values[2 * i], t, dyns[i]);
}
</script>
