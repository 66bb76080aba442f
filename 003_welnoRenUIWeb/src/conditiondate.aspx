<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.conditiondate" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Icon='<%# GetHeaderIcon() %>' Text='<%# GetHeaderText() %>' HelpID='<%# GetConditionHelpID() %>' />
<table class="form">
<tr><td>The message date</td>
<td><asp:ListBox ID="_lstRelation" runat="server" Rows="1" DataSource='<%# Condition.Relations %>' DataTextField="Text" DataValueField="Type" SelectedValue='<%# Condition.Relation.Type.ToString() %>' /></td>
<td><welnoRen:CalendarPopup ID="_clpBegin" runat="server" SelectedDate='<%# Condition.BeginDate %>' /></td>
<td><asp:Label ID="_lblComp" runat="server" Text="and" /></td>
<td><welnoRen:CalendarPopup ID="_clpEnd" runat="server" SelectedDate='<%# Condition.EndDate %>' /></td></tr>
</table>
<welnoRen:SaveBar ID="_sb" runat="server" />
<script type="text/javascript">
function setValueVisible() {
    var list = document.getElementById('<%= _lstRelation.ClientID %>');
    var between = relationsArr[2 * list.selectedIndex + 1] == 1 ? '' : 'none';
    document.getElementById('<%= _lblComp.ClientID %>').style.display = between;
    document.getElementById('<%= _clpEnd.ClientID %>').style.display = between;
}
</script>
</asp:Content>
