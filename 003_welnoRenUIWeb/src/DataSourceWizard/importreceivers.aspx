<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.importreceivers" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<p>Choose the column of the source that fills each field of the list:</p>
<asp:Repeater ID="_rptList" runat="server" DataSource='<%# WriteFields %>' OnItemCreated="_rptList_ItemCreated" OnItemDataBound="_rptList_ItemDataBound">
<HeaderTemplate><table class="rpt"><tr class="rpthdr"><th>Field of the list</th><th>Column of the source</th></tr></HeaderTemplate>
<ItemTemplate>
<tr class="<%# _sClass %>"><td><asp:PlaceHolder ID="_plhFieldName" runat="server" /></td>
<td><asp:DropDownList ID="_ddlFields" runat="server" DataSource='<%# GetCompatibleFields(Container.DataItem) %>' DataTextField="Value" DataValueField="Key" />
<asp:Label ID="_lblUnlinkable" runat="server" Text="No column of the source has this field's type." /></td></tr>
</ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
<p><ap:ImageCheckBox ID="_chkImportIgnoreEmpty" runat="server" Text="Ignore the records with empty values" Checked="true" Visible='<%# GetEmptyNote() != null %>' />
<br /><%# HttpUtility.HtmlEncode(GetEmptyNote()) %></p>
<div class="bb">
<welnoRen:PreviousButton ID="_btPrevious" runat="server" OnClick="_btPrevious_Click" />
<welnoRen:ImportButton ID="_btNext" runat="server" OnClick="_btNext_Click" />
<welnoRen:CancelButton ID="_btCancel" runat="server" OnClick="_btCancel_Click" />
</div>
</asp:Content>
