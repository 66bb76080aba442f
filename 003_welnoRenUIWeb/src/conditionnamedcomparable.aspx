<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.conditionnamedcomparable" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Icon='<%# GetHeaderIcon() %>' Text='<%# GetHeaderText() %>' HelpID='<%# GetConditionHelpID() %>' />
<table class="form">
<tr><td>Name</td><td><welnoRen:TextBox ID="_txtName" runat="server" Columns="40" Text='<%# Condition.Name %>' /></td></tr>
<tr><td></td><td><asp:ListBox ID="_lstRelation" runat="server" Rows="1" DataSource='<%# Condition.Relations %>' DataTextField="Text" DataValueField="Type" SelectedValue='<%# Condition.Relation.Type.ToString() %>' /></td></tr>
<tr id="rowValues"><td>Values, separated by commas</td>
<td><welnoRen:TextBox ID="_txtValues" runat="server" Columns="60" Text='<%# Condition.Value.StringValue %>' /></td></tr>
</table>
<welnoRen:SaveBar ID="_sb" runat="server" />
<script type="text/javascript">
function setValueVisible() {
    var list = document.getElementById('<%= _lstRelation.ClientID %>');
    document.getElementById('rowValues').style.display = relationsArr[2 * list.selectedIndex + 1] == 1 ? '' : 'none';
}
</script>
</asp:Content>
