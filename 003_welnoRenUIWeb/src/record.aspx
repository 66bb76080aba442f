<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.record" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<asp:Repeater ID="_rpt" runat="server" DataSource='<%# _oFields %>' OnItemCreated="_rpt_ItemCreated" OnItemDataBound="_rpt_ItemDataBound">
<HeaderTemplate><table class="form"></HeaderTemplate>
<ItemTemplate>
<tr><td><asp:PlaceHolder ID="_plhColumn" runat="server" /></td>
<td><welnoRen:DataControl ID="v" runat="server" MailingList='<%# ProjectList.MailingList %>' DataSource='<%# Container.DataItem %>' DataSourceValue='<%# GetRow()[_i] %>' Focus='<%# _i == 0 %>' /></td></tr>
</ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
<welnoRen:SaveRecordBar ID="_sb" runat="server" />
</asp:Content>
