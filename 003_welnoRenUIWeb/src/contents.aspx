<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.contents" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<asp:Repeater ID="_rptContents" runat="server" DataSource='<%# CurrentContents %>' OnItemDataBound="_rptContents_ItemDataBound">
<HeaderTemplate>
<table class="rpt">
<tr class="rpthdr"><th><welnoRen:SelectAllCheckBox ID="_chkAll" runat="server" /></th><th>Content</th><th>Role</th><th>Type</th><th>Modified</th><th></th><asp:PlaceHolder runat="server" Visible='<%# DisplayMoveTable %>'><th></th></asp:PlaceHolder></tr>
</HeaderTemplate>
<ItemTemplate>
<tr class="<%# _sClass %>">
<td><welnoRen:SelectCheckBox ID="_chk" runat="server" Value='<%# Eval("Name") %>' /></td>
<td><img src="<%# welnoRen.UI.Web.Constants.Image.GetContentIcon((welnoRen.Model.Contents.Content)Container.DataItem) %>" alt="" /> <a href="<%# HttpUtility.HtmlAttributeEncode(GetEditUrl(Container.ItemIndex)) %>"><%# HttpUtility.HtmlEncode((string)Eval("Name")) %></a></td>
<td><%# (bool)Eval("AlternateMessageBody") ? "Alternative body" : (bool)Eval("MessageBody") ? "Body" : "Attachment" %></td>
<td><%# HttpUtility.HtmlEncode((string)Eval("ContentType")) %></td>
<td><%# GetContentDate(Container.DataItem) == DateTime.MinValue ? "" : welnoRen.UI.Web.Controls.DateTimeLabel.GetString(GetContentDate(Container.DataItem)) %></td>
<td><welnoRen:PropertiesHyperLink runat="server" NavigateUrl='<%# GetPropertiesUrl(Container.ItemIndex) %>' /></td>
<asp:PlaceHolder runat="server" Visible='<%# DisplayMoveTable %>'><td><welnoRen:MoveTable ID="_mt" runat="server" ItemIndex="<%# Container.ItemIndex %>" Count="<%# CurrentContents.Count %>" /></td></asp:PlaceHolder>
</tr>
</ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
<script type="text/javascript">
function IsThereAFileContentSelected() {
	var boxes = [<%= BuildNonHttpJsArray() %>];
	for (var i = 0; i < boxes.length; i++)
		if (boxes[i] && boxes[i].checked) return true;
	return false;
}
</script>
<welnoRen:SaveBar ID="_sb" runat="server" Dirty='<%# CurrentContentsDirty %>' />
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:WebPart ID="_wpContents" runat="server" Name="Contents" Items='<%# ContentsPartItems %>' OnClick="_wpContents_Click" />
</asp:Content>
