<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.ListFilteringEdit" EnableEventValidation="false" %>
<%@ Register TagPrefix="uc" TagName="constantvalue" Src="~/constantvalue.ascx" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<p><img src='<%# HeaderIcon %>' alt="" /> Filter</p>
<table class="form">
<tr><td>Field</td><td><asp:ListBox ID="_lstFields" runat="server" Rows="6" DataSource='<%# FieldItems %>' DataTextField="Text" DataValueField="Text" SelectedIndex='<%# SelectedFieldIndex %>' /></td></tr>
<tr><td>Relation</td><td><input type="hidden" id="_ihRelation" runat="server" value='<%# FilterRelation %>' /><asp:ListBox ID="_lstRelations" runat="server" Rows="6" /></td></tr>
<tr id="trValue"><td>Value</td><td><uc:constantvalue ID="_usrValue" runat="server" Value='<%# FilterValue %>' SaveBar='<%# _sb %>' /></td></tr>
</table>
<script type="text/javascript">
// The relations offered for each kind of field, as value and text pairs.
var relationLists = {
	'String': [<%= GetRelationList(welnoRen.Model.EditDataType.String) %>],
	'Memo': [<%= GetRelationList(welnoRen.Model.EditDataType.Memo) %>],
	'Numeric': [<%= GetRelationList(welnoRen.Model.EditDataType.Numeric) %>],
	'Date': [<%= GetRelationList(welnoRen.Model.EditDataType.Date) %>],
	'Time': [<%= GetRelationList(welnoRen.Model.EditDataType.Time) %>],
	'Boolean': [<%= GetRelationList(welnoRen.Model.EditDataType.Boolean) %>],
	'Invalid': [<%= GetRelationList(welnoRen.Model.EditDataType.Invalid) %>]
};
var fieldTypes = [<%= FieldTypeList %>];
var relationsWithoutValue = ['IsNull', 'IsNotNull', 'IsAnniversary', 'IsEmpty', 'IsNotEmpty', 'IsBetween', 'Unknown'];
function onFieldsChange() {
	var fields = document.getElementById('<%= _lstFields.ClientID %>');
	var type = fields.selectedIndex < 0 ? 'Invalid' : fieldTypes[fields.selectedIndex];
	var list = relationLists[type] || relationLists['Invalid'];
	var relations = document.getElementById('<%= _lstRelations.ClientID %>');
	var current = document.getElementById('<%= _ihRelation.ClientID %>').value;
	relations.options.length = 0;
	for (var i = 0; i + 1 < list.length; i += 2) {
		relations.options[relations.options.length] = new Option(list[i + 1], list[i]);
		if (list[i] == current) relations.selectedIndex = relations.options.length - 1;
	}
	if (relations.selectedIndex < 0 && relations.options.length > 0) relations.selectedIndex = 0;
	setConstantValueType(type == 'Date' || type == 'Time' ? 'DateTime' : relationLists[type] ? type : 'None');
	onRelationsChange();
}
function onRelationsChange() {
	var relations = document.getElementById('<%= _lstRelations.ClientID %>');
	var relation = relations.selectedIndex < 0 ? '' : relations.options[relations.selectedIndex].value;
	document.getElementById('<%= _ihRelation.ClientID %>').value = relation;
	var needValue = relation != '';
	for (var i = 0; i < relationsWithoutValue.length; i++)
		if (relationsWithoutValue[i] == relation) needValue = false;
	document.getElementById('trValue').style.display = needValue ? '' : 'none';
}
onFieldsChange();
</script>
<welnoRen:OkBar ID="_sb" runat="server" />
</asp:Content>
