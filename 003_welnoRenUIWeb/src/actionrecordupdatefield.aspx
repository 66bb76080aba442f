<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.actionrecordupdatefield" EnableEventValidation="false" %>
<%@ Register TagPrefix="uc" TagName="fieldvalues" Src="~/fieldvalues.ascx" %>
<%@ Import Namespace="welnoRen.Model" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Icon='<%# GetHeaderIcon() %>' Text='<%# GetHeaderText() %>' HelpID="rule.action.recordupdatefield" />
<input type="hidden" id="_ihRelation" runat="server" value='<%# CurrentRuleFieldCondition.Relation.Type.ToString() %>' />
<input type="hidden" id="_ihValueClass" runat="server" value='<%# ConditionValue == null ? "" : ConditionValue.GetType().ToString() %>' />
<input type="hidden" id="_ihDynValue" runat="server" value='<%# DynValueType %>' />
<table class="form">
<tr><td><asp:RadioButton ID="_rbNew" runat="server" GroupName="update" Text="Set the value" Checked='<%# !IsUpdateRadioSelected() && !IsClearRadioSelected() %>' /></td>
<td><asp:ListBox ID="_lstValues" runat="server" Rows="1" /></td><td><uc:fieldvalues ID="_usrValues" runat="server" Value='<%# ConditionValue %>' SaveBar='<%# _sbOk %>' /></td></tr>
<tr style="<%# _eType == EditDataType.Numeric ? "" : "display:none" %>"><td><asp:RadioButton ID="_rbUpdate" runat="server" GroupName="update" Text="Change the value" Checked='<%# IsUpdateRadioSelected() %>' /></td>
<td><asp:DropDownList ID="_ddlUpdate" runat="server" DataSource='<%# UpdateValues %>' DataTextField="Text" DataValueField="Value" SelectedValue='<%# GetUpdateNumberValue() %>' /></td>
<td><welnoRen:TextBox ID="_txtUpdate" runat="server" Columns="8" Text='<%# UpdateStep.ToString() %>' /></td></tr>
<tr style="<%# Fields[CurrentRuleFieldCondition.FieldName].Nullable ? "" : "display:none" %>"><td><asp:RadioButton ID="_rbClear" runat="server" GroupName="update" Text="Empty the field" Checked='<%# IsClearRadioSelected() %>' /></td><td></td><td></td></tr>
</table>
<welnoRen:OkBar ID="_sbOk" runat="server" />
<script type="text/javascript">
var fieldValuesForm = { values: '<%= _lstValues.ClientID %>', valueClass: '<%= _ihValueClass.ClientID %>', dyn: '<%= _ihDynValue.ClientID %>',
    relation: '<%= _ihRelation.ClientID %>', type: '<%= _eType %>',
    valueLists: { '<%= _eType %>': [<%= GetValueList(_eType) %>] }, dynLists: { '<%= _eType %>': [<%= GetDynValueList(_eType) %>] }, relationLists: {} };
function updateUI() {
    var set = document.getElementById('<%= _rbNew.ClientID %>').checked, change = document.getElementById('<%= _rbUpdate.ClientID %>').checked;
    document.getElementById('<%= _lstValues.ClientID %>').disabled = !set;
    document.getElementById('<%= _ddlUpdate.ClientID %>').disabled = !change;
    document.getElementById('<%= _txtUpdate.ClientID %>').disabled = !change;
}
onFieldsChange();
updateUI();
</script>
</asp:Content>
