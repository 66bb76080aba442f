<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.importreceiverscongratulations" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<p><%# HttpUtility.HtmlEncode(GetImportSummary()) %></p>
<asp:Repeater ID="_rpt" runat="server" DataSource='<%# Errors %>' Visible='<%# Errors.Count > 0 %>' OnItemDataBound="_rpt_ItemDataBound">
<HeaderTemplate><table class="rpt"><tr class="rpthdr"><th>Row of the source</th><th>Error</th></tr></HeaderTemplate>
<ItemTemplate><tr class="<%# _sClass %>"><td><%# Eval("Position") %></td><td><%# HttpUtility.HtmlEncode(Eval("Ex.Message")) %></td></tr></ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
<div class="bb"><welnoRen:FinishButton ID="_btFinish" runat="server" OnClick="_btFinish_Click" /></div>
</asp:Content>
