<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.contentadd" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<table class="form">
<tr><td>Name</td><td><asp:TextBox ID="_txtName" runat="server" /></td></tr>
<tr><td>Description</td><td><asp:TextBox ID="_txtDescription" runat="server" TextMode="MultiLine" /></td></tr>
<tr><td colspan="2"><ap:ImageRadioButton ID="_rbNew" runat="server" GroupName="source" Checked="true" Text="New file" /></td></tr>
<tr id="trNew"><td></td><td><asp:ListBox ID="_lstFileExtensions" runat="server" Rows="3" DataSource='<%# FileTypes %>' DataTextField="Text" DataValueField="Value" /></td></tr>
<tr><td colspan="2"><ap:ImageRadioButton ID="_rbHttp" runat="server" GroupName="source" Text="Web page" /></td></tr>
<tr id="trHttp"><td></td><td>
<welnoRen:UriTextBox ID="_txtUrl" runat="server" Columns="60" /><br />
<ap:ImageCheckBox ID="_chkWebContentProtected" runat="server" Text="The page needs a user name and password" /><br />
<span id="spanCredentials"><welnoRen:HtmlEncoder ID="_lblUserName" runat="server" Text="User name" /> <asp:TextBox ID="_txtUserName" runat="server" />
<welnoRen:HtmlEncoder ID="_lblPassword" runat="server" Text="Password" /> <asp:TextBox ID="_txtPassword" runat="server" TextMode="Password" /></span>
</td></tr>
<tr><td colspan="2"><ap:ImageRadioButton ID="_rbExisting" runat="server" GroupName="source" Text="File of the project" /></td></tr>
<tr id="trExisting"><td></td><td><welnoRen:WelnorenFileBrowser ID="_fb" runat="server" MultiSelection="false" /></td></tr>
<tr><td colspan="2"><ap:ImageRadioButton ID="_rbExistingNetwork" runat="server" GroupName="source" Text="Network file" /></td></tr>
<tr id="trNetwork"><td></td><td><welnoRen:TextBox ID="_txtExistingNetwork" runat="server" Columns="60" /></td></tr>
<tr><td colspan="2"><ap:ImageRadioButton ID="_rbPersonalized" runat="server" GroupName="source" Text="Personalized content (a file per receiver)" /></td></tr>
<tr id="trPersonalized"><td></td><td><welnoRen:TextBox ID="_txtPersonalized" runat="server" Columns="60" /></td></tr>
</table>
<script type="text/javascript">
function updateUI() {
	var show = function (row, on) { document.getElementById(row).style.display = on ? '' : 'none'; };
	show('trNew', document.getElementById('<%= _rbNew.ClientID %>').checked);
	show('trHttp', document.getElementById('<%= _rbHttp.ClientID %>').checked);
	show('trExisting', document.getElementById('<%= _rbExisting.ClientID %>').checked);
	show('trNetwork', document.getElementById('<%= _rbExistingNetwork.ClientID %>').checked);
	show('trPersonalized', document.getElementById('<%= _rbPersonalized.ClientID %>').checked);
	document.getElementById('spanCredentials').style.display = document.getElementById('<%= _chkWebContentProtected.ClientID %>').checked ? '' : 'none';
}
updateUI();
</script>
<welnoRen:SaveBar ID="_sb" runat="server" />
</asp:Content>
