<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.contenthttp" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<input type="hidden" id="_ihDirty" runat="server" />
<table class="form">
<tr><td>Address</td><td><%# HttpUtility.HtmlEncode(CurrentContent.FileName) %></td></tr>
<tr><td>User name</td><td><asp:TextBox ID="_txtUserName" runat="server" Text='<%# CurrentContent.UserName %>' /></td></tr>
<tr><td>Password</td><td><asp:TextBox ID="_txtPassword" runat="server" TextMode="Password" /></td></tr>
<tr><td>Character set of the fields</td><td><welnoRen:CharsetDropDown ID="_ddlCharset" runat="server" SelectedValue='<%# CurrentContent.FieldsCharset.CodePage.ToString() %>' /></td></tr>
<tr><td>Form encoding</td><td><asp:DropDownList ID="_ddlEncoding" runat="server" DataSource='<%# Encodings %>' DataTextField="Text" DataValueField="Value" SelectedValue='<%# CurrentContent.FormEncoding.ToString() %>' /></td></tr>
</table>
<asp:Repeater ID="_rpt" runat="server" DataSource='<%# CurrentData %>' OnItemDataBound="_rpt_ItemDataBound">
<HeaderTemplate>
<table class="rpt">
<tr class="rpthdr"><th><welnoRen:SelectAllCheckBox ID="_chkAll" runat="server" /></th><th>Field</th><th>Sent by</th><th>Value</th><th></th></tr>
</HeaderTemplate>
<ItemTemplate>
<tr class="rptitem">
<td><welnoRen:SelectCheckBox ID="_chk" runat="server" Value='<%# Container.ItemIndex.ToString() %>' /></td>
<td><%# HttpUtility.HtmlEncode((string)Eval("NamePrefix")) %></td>
<td><%# HttpUtility.HtmlEncode(GetMethodString(Eval("Method"))) %></td>
<td><%# HttpUtility.HtmlEncode(Container.DataItem.ToString()) %></td>
<td><welnoRen:EditLink runat="server" ClickParam='<%# Container.ItemIndex.ToString() %>' OnClick="_lnkEdit_Click" Visible='<%# Security.ModifyMailings %>' /></td>
</tr>
</ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
<welnoRen:SaveBar ID="_sb" runat="server" Dirty='<%# ContentDirty %>' />
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:WebPart ID="_wpItems" runat="server" Name="Posted fields" Items='<%# WpItems %>' OnClick="_wpItems_Click" />
</asp:Content>
