<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.datasourcewizardado" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<table class="form">
<tr><td>Connection string</td><td><ap:TextBox ID="_txtConnectionString" runat="server" Columns="80" Text='<%# CurrentContainer.Database == null ? string.Empty : CurrentContainer.Database.ConnectionString %>' /></td></tr>
<tr><td></td><td><welnoRen:ConnectionStringBuilder ID="_csb" runat="server" /></td></tr>
</table>
<div class="bb">
<welnoRen:PreviousButton ID="_btPrevious" runat="server" OnClick="_btPrevious_Click" />
<welnoRen:NextButton ID="_btNext" runat="server" OnClick="_btNext_Click" />
<welnoRen:CancelButton ID="_btCancel" runat="server" OnClick="_btCancel_Click" />
</div>
</asp:Content>
