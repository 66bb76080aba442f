<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.actionrecordcondition" EnableEventValidation="false" %>
<%@ Register TagPrefix="uc" TagName="fieldvalues" Src="~/fieldvalues.ascx" %>
<%@ Import Namespace="welnoRen.Model" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Icon='<%# GetHeaderIcon() %>' Text='<%# GetHeaderText() %>' HelpID='<%# GetActionConditionHelpID() %>' />
<input type="hidden" id="_ihDirty" runat="server" value='<%# RuleActionDirty ? "yes" : "no" %>' />
<input type="hidden" id="_ihRelation" runat="server" value='<%# ConditionRelation.Type.ToString() %>' />
<input type="hidden" id="_ihValueClass" runat="server" value='<%# ConditionValue == null ? "" : ConditionValue.GetType().ToString() %>' />
<input type="hidden" id="_ihDynValue" runat="server" value='<%# DynValueType %>' />
<table class="form">
<tr><td><%# HttpUtility.HtmlEncode(GetLabelText()) %></td><td><asp:ListBox ID="_lstFields" runat="server" Rows="1" DataSource='<%# ColumnItems %>' DataTextField="Text" DataValueField="Text" SelectedIndex='<%# SelectedColumnIndex %>' /></td></tr>
<tr><td></td><td><span style="<%# GetListBoxVisibilityStyle() %>"><asp:ListBox ID="_lstRelations" runat="server" Rows="1" /></span></td></tr>
<tr id="rowValue"><td></td><td><asp:ListBox ID="_lstValues" runat="server" Rows="1" /></td><td><uc:fieldvalues ID="_usrValues" runat="server" Value='<%# ConditionValue %>' SaveBar='<%# _sb %>' /></td></tr>
</table>
<welnoRen:SaveBar ID="_sb" runat="server" />
<script type="text/javascript">
var fieldValuesForm = { fields: '<%= _lstFields.ClientID %>', relations: '<%= _lstRelations.ClientID %>', values: '<%= _lstValues.ClientID %>',
    relation: '<%= _ihRelation.ClientID %>', valueClass: '<%= _ihValueClass.ClientID %>', dyn: '<%= _ihDynValue.ClientID %>', valueRow: 'rowValue',
    fieldTypes: [<%= FieldTypeList %>],
    relationLists: { String: [<%= GetRelationList(EditDataType.String) %>], Memo: [<%= GetRelationList(EditDataType.Memo) %>],
        Numeric: [<%= GetRelationList(EditDataType.Numeric) %>], Date: [<%= GetRelationList(EditDataType.Date) %>],
        Time: [<%= GetRelationList(EditDataType.Time) %>], Boolean: [<%= GetRelationList(EditDataType.Boolean) %>], Invalid: [<%= GetRelationList(EditDataType.Invalid) %>] },
    valueLists: { String: [<%= GetValueList(EditDataType.String) %>], Memo: [<%= GetValueList(EditDataType.Memo) %>],
        Numeric: [<%= GetValueList(EditDataType.Numeric) %>], Date: [<%= GetValueList(EditDataType.Date) %>],
        Time: [<%= GetValueList(EditDataType.Time) %>], Boolean: [<%= GetValueList(EditDataType.Boolean) %>] },
    dynLists: { String: [<%= GetDynValueList(EditDataType.String) %>], Memo: [<%= GetDynValueList(EditDataType.Memo) %>],
        Numeric: [<%= GetDynValueList(EditDataType.Numeric) %>], Date: [<%= GetDynValueList(EditDataType.Date) %>],
        Time: [<%= GetDynValueList(EditDataType.Time) %>], Boolean: [<%= GetDynValueList(EditDataType.Boolean) %>] } };
onFieldsChange();
</script>
</asp:Content>
