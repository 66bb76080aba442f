<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.datasourcewizardjet" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<script type="text/javascript">
function setPasswordEnabling(chk, txt) {
	document.getElementById(txt).disabled = document.getElementById(chk).checked;
}
</script>
<p>Choose the file of the project, or send one:</p>
<welnoRen:WelnorenFileBrowser ID="_fb" runat="server" MultiSelection="false" Filter='<%# CurrentFilter %>' SelectedValue='<%# GetSelectedFile() %>' />
<asp:Label ID="_lblNoFile" runat="server" Visible="false" Text="No file chosen." />
<asp:PlaceHolder runat="server" Visible='<%# CurrentContainer.Type != welnoRen.UI.Web.DataSourceType.Text %>'>
<table class="form">
<tr><td>User name</td><td><welnoRen:TextBox ID="_txtUserName" runat="server" Text='<%# CurrentContainer.UserName %>' /></td></tr>
<tr><td>Password</td><td><welnoRen:TextBox ID="_txtPassword" runat="server" TextMode="Password" /></td></tr>
<asp:PlaceHolder runat="server" Visible='<%# IsProviderAccess %>'>
<tr><td></td><td><ap:ImageCheckBox ID="_chkBlankPassword" runat="server" Text="Blank password" Checked="true" /></td></tr>
</asp:PlaceHolder>
</table>
</asp:PlaceHolder>
<asp:Literal ID="_ltlPassword" runat="server" />
<div class="bb">
<welnoRen:PreviousButton ID="_btPrevious" runat="server" OnClick="_btPrevious_Click" />
<welnoRen:NextButton ID="_btNext" runat="server" OnClick="_btNext_Click" />
<welnoRen:CancelButton ID="_btCancel" runat="server" OnClick="_btCancel_Click" />
</div>
</asp:Content>
