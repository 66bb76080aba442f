<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.conditionpriority" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Icon='<%# GetHeaderIcon() %>' Text='<%# GetHeaderText() %>' HelpID='<%# GetConditionHelpID() %>' />
<table class="form">
<tr><td>The message priority</td>
<td><asp:ListBox ID="_lstRelation" runat="server" Rows="1" DataSource='<%# Condition.Relations %>' DataTextField="Text" DataValueField="Type" SelectedValue='<%# Condition.Relation.Type.ToString() %>' /></td>
<td><asp:ListBox ID="_lstPriority" runat="server" Rows="1" DataSource='<%# Priorities %>' DataTextField="Text" DataValueField="Value" SelectedValue='<%# Condition.Priority.Value.ToString() %>' /></td></tr>
</table>
<welnoRen:SaveBar ID="_sb" runat="server" />
</asp:Content>
