<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.conditionsize" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Icon='<%# GetHeaderIcon() %>' Text='<%# GetHeaderText() %>' HelpID='<%# GetConditionHelpID() %>' />
<table class="form">
<tr><td>The message size</td>
<td><asp:ListBox ID="_lstRelation" runat="server" Rows="1" DataSource='<%# Condition.Relations %>' DataTextField="Text" DataValueField="Type" SelectedValue='<%# Condition.Relation.Type.ToString() %>' /></td>
<td><asp:TextBox ID="_txtSize" runat="server" Columns="10" Text='<%# Condition.Size.ToString() %>' /></td>
<td><asp:ListBox ID="_lstUnit" runat="server" Rows="1" DataSource='<%# Units %>' DataTextField="Text" DataValueField="Value" SelectedValue='<%# Condition.Type.ToString() %>' /></td></tr>
</table>
<welnoRen:SaveBar ID="_sb" runat="server" />
</asp:Content>
