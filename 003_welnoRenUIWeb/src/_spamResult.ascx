<%@ Control Language="C#" Inherits="welnoRen.UI.Web._spamresult" %>
<asp:Repeater ID="rptScores" runat="server" DataSource='<%# DetailedScores %>' OnItemDataBound="rpt_ItemDataBound">
<HeaderTemplate><table class="rpt"><tr class="rpthdr"><th>Score</th><th>Rule</th><th>Description</th></tr></HeaderTemplate>
<ItemTemplate><tr class="<%# _sClass %>" style="<%# GetStyle(Container.DataItem) %>"><td><%# Eval("Weight") %></td><td><%# HttpUtility.HtmlEncode((string)Eval("Symbol")) %></td><td><%# HttpUtility.HtmlEncode((string)Eval("Text")) %></td></tr></ItemTemplate>
<FooterTemplate><tr><td colspan="3"><%# HttpUtility.HtmlEncode(ScoreFooter) %></td></tr></table></FooterTemplate>
</asp:Repeater>
