<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.datasourcewizardunstructured" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<script type="text/javascript">
function disableLastNameUpper(chk) {
	document.getElementById('<%= _chkLastUpper.ClientID %>').disabled = !chk.checked;
}
</script>
<p>The e-mail addresses found in a file or in a text make the list.</p>
<table class="form">
<tr><td><asp:RadioButton ID="_rbFile" runat="server" GroupName="data" Text="File" Checked='<%# CurrentContainer.ImportType == welnoRen.UI.Web.ImportType.File %>' /></td>
<td><ap:FileUpload ID="_fuData" runat="server" /></td></tr>
<tr><td valign="top"><asp:RadioButton ID="_rbText" runat="server" GroupName="data" Text="Text" Checked='<%# CurrentContainer.ImportType == welnoRen.UI.Web.ImportType.Text %>' /></td>
<td><welnoRen:TextBox ID="_txtData" runat="server" TextMode="MultiLine" Rows="8" Columns="60" Text='<%# CurrentContainer.ImportText %>' /></td></tr>
<tr><td>Leave out addresses with at least</td><td><welnoRen:TextBox ID="_txtDigits" runat="server" Columns="3" Text='<%# CurrentContainer.ImportExcludeDigits.ToString() %>' /> digits</td></tr>
<tr><td></td><td><ap:ImageCheckBox ID="_chkParseNames" runat="server" Text="Take first and last names from the addresses" Checked='<%# CurrentContainer.ImportParseNames %>' /></td></tr>
<tr><td></td><td><ap:ImageCheckBox ID="_chkLastUpper" runat="server" Text="Last names in capitals" Checked='<%# CurrentContainer.ImportLastNameUpper %>' Enabled='<%# CurrentContainer.ImportParseNames %>' /></td></tr>
</table>
<div class="bb">
<welnoRen:PreviousButton ID="_btPrevious" runat="server" />
<welnoRen:NextButton ID="_btNext" runat="server" />
<welnoRen:CancelButton ID="_btCancel" runat="server" OnClick="_btCancel_Click" />
</div>
</asp:Content>
