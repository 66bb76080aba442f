<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.dialing" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<asp:Repeater ID="rpt" runat="server" EnableViewState="false" DataSource='<%# CurrentDialing.Transformations %>' OnItemDataBound="rpt_ItemDataBound">
<HeaderTemplate><table class="rpt"><tr class="rpthdr"><th><welnoRen:SelectAllCheckBox ID="_chkAll" runat="server" /></th><th>Number</th><th>Becomes</th><th></th><th></th></tr></HeaderTemplate>
<ItemTemplate><tr class="<%# _sClass %>">
<td><welnoRen:SelectCheckBox ID="_chk" runat="server" Value='<%# Container.ItemIndex.ToString() %>' SelectAllCheckBox='<%# _chkAll %>' /></td>
<td><%# HttpUtility.HtmlEncode((string)Eval("Source")) %></td>
<td><%# HttpUtility.HtmlEncode((string)Eval("Result")) %></td>
<td><ap:Link ID="_lnkEdit" runat="server" Text="Edit" /></td>
<td><welnoRen:MoveTable ID="mt" runat="server" ItemIndex='<%# Container.ItemIndex %>' Count='<%# CurrentDialing.Transformations.Count %>' /></td>
</tr></ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
<input type="hidden" id="_ihDirty" runat="server" value='<%# DialingDirty %>' />
<welnoRen:SaveBar ID="_sb" runat="server" Dirty='<%# DialingDirty %>' />
<table class="form">
<tr><td>Test a number</td><td><welnoRen:TextBox ID="_txtNumber" runat="server" />
<welnoRen:RollOverButton ID="_btnTest" runat="server" Text="Test" OnClick="_btnTest_Click" /></td></tr>
<tr><td></td><td><asp:Label ID="_ldlResult" runat="server" Text='<%# HttpUtility.HtmlEncode(ResultingNumber) %>' /></td></tr>
</table>
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:WebPart ID="_wpRules" runat="server" Name="Rules" Items='<%# RulesPartItems %>' OnClick="_wpRules_Click" />
</asp:Content>
