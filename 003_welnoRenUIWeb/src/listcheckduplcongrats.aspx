<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.listcheckduplcongrats" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<p><%# HttpUtility.HtmlEncode(GetSummary()) %></p>
<asp:Repeater ID="_rpt" runat="server" DataSource='<%# Duplicates %>' Visible='<%# Duplicates.Count > 0 %>' OnItemDataBound="_rpt_ItemDataBound">
<HeaderTemplate><table class="rpt"><tr class="rpthdr"><th>Value</th><th>Records</th></tr></HeaderTemplate>
<ItemTemplate><tr class="<%# _sClass %>"><td><%# HttpUtility.HtmlEncode(Eval("Key")) %></td><td><%# string.Join(", ", (System.Collections.Generic.List<int>)Eval("Value")) %></td></tr></ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
<asp:Repeater runat="server" DataSource='<%# Errors %>' Visible='<%# Errors.Count > 0 %>'>
<HeaderTemplate><p>These records could not be changed:</p><table class="rpt"><tr class="rpthdr"><th>Record</th><th>Error</th></tr></HeaderTemplate>
<ItemTemplate><tr><td><%# Eval("Position") %></td><td><%# HttpUtility.HtmlEncode(Eval("Ex.Message")) %></td></tr></ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
<div class="bb"><welnoRen:OkButton ID="_btOk" runat="server" OnClick="_btOk_Click" /></div>
</asp:Content>
