<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.actionrecordupdate" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Icon='<%# GetHeaderIcon() %>' Text='<%# GetHeaderText() %>' HelpID='<%# GetActionHelpID() %>' />
<welnoRen:Note ID="Note1" runat="server" Visible='<%# !ListValid %>' Text='<%# ListWarningNote %>' />
<p><%# HttpUtility.HtmlEncode(Action.ToString()) %>, whose fields meet these conditions:</p>
<asp:Repeater ID="_rptConditions" runat="server" EnableViewState="false" DataSource='<%# CurrentRuleActionConditions %>' OnItemDataBound="_rptConditions_ItemDataBound">
<HeaderTemplate><table class="rpt"><tr class="rpthdr"><th><welnoRen:SelectAllCheckBox ID="_chkAllConditions" runat="server" /></th><th>Field condition</th></tr></HeaderTemplate>
<ItemTemplate>
<tr class="<%# _sClass %>">
<td><welnoRen:SelectCheckBox ID="_chk" runat="server" Value='<%# Container.ItemIndex %>' SelectAllCheckBox='<%# _chkAllConditions %>' /></td>
<td><ap:Link ID="_lnkEdit" runat="server" Text='<%# GetConditionString(Container) %>' ClickParam='<%# Container.ItemIndex.ToString() %>' OnClick="lnkEditCondition_Click" /></td>
</tr>
</ItemTemplate>
<FooterTemplate><%# CurrentRuleActionConditions.Count == 0 ? "<tr><td colspan=\"2\">No field condition yet.</td></tr>" : "" %></table></FooterTemplate>
</asp:Repeater>
<p>with these new values:</p>
<asp:Repeater ID="_rptFields" runat="server" EnableViewState="false" DataSource='<%# Fields.GetAll() %>' OnItemDataBound="_rptFields_ItemDataBound">
<HeaderTemplate><table class="rpt"><tr class="rpthdr"><th><welnoRen:SelectAllCheckBox ID="_chkAllFields" runat="server" /></th><th>Field</th><th>New value</th></tr></HeaderTemplate>
<ItemTemplate>
<tr class="<%# _sClass %>">
<td><welnoRen:SelectCheckBox ID="_chk" runat="server" Value='<%# Container.ItemIndex %>' SelectAllCheckBox='<%# _chkAllFields %>' /></td>
<td><ap:Link ID="_lnkEdit" runat="server" Text='<%# Eval("Name") %>' ClickParam='<%# Container.ItemIndex.ToString() %>' OnClick="lnkEditField_Click" /></td>
<td><%# HttpUtility.HtmlEncode(GetFieldValue(Container.DataItem)) %></td>
</tr>
</ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
<welnoRen:SaveBar ID="_sb" runat="server" />
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:WebPart ID="_wpProperties" runat="server" Name="Data source" Items='<%# PropertiesItems %>' OnClick="_wpProperties_Click" />
<welnoRen:WebPart ID="_wpConditions" runat="server" Name="Field conditions" Items='<%# ConditionItems %>' OnClick="_wpConditions_Click" />
<welnoRen:WebPart ID="_wpFields" runat="server" Name="New values" Items='<%# FieldItems %>' OnClick="_wpFields_Click" />
</asp:Content>
