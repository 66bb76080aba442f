<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.actionrecordinsert" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Icon='<%# GetHeaderIcon() %>' Text='<%# GetHeaderText() %>' HelpID='<%# GetActionHelpID() %>' />
<welnoRen:Note ID="Note1" runat="server" Visible='<%# !ListValid %>' Text='<%# ListWarningNote %>' />
<p><%# HttpUtility.HtmlEncode(Action.ToString()) %>, with these values:</p>
<asp:Repeater ID="_rptFields" runat="server" EnableViewState="false" DataSource='<%# Fields.GetAll() %>' OnItemDataBound="_rptFields_ItemDataBound">
<HeaderTemplate><table class="rpt"><tr class="rpthdr"><th><welnoRen:SelectAllCheckBox ID="_chkAllFields" runat="server" /></th><th>Field</th><th>Value</th></tr></HeaderTemplate>
<ItemTemplate>
<tr class="<%# _sClass %>">
<td><welnoRen:SelectCheckBox ID="_chk" runat="server" Value='<%# Container.ItemIndex %>' SelectAllCheckBox='<%# _chkAllFields %>' /></td>
<td><ap:Link ID="_lnkEdit" runat="server" Text='<%# Eval("Name") %>' ClickParam='<%# Container.ItemIndex.ToString() %>' OnClick="lnkEdit_Click" /></td>
<td><%# HttpUtility.HtmlEncode(GetFieldValue(Container.DataItem)) %></td>
</tr>
</ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
<welnoRen:SaveBar ID="_sb" runat="server" />
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:WebPart ID="_wpProperties" runat="server" Name="Data source" Items='<%# PropertiesItems %>' OnClick="_wpProperties_Click" />
<welnoRen:WebPart ID="_wpFields" runat="server" Name="Values" Items='<%# FieldItems %>' OnClick="_wpFields_Click" />
</asp:Content>
