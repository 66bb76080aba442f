<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.eoslogin" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<p>Sign in to the opt-in list service at <%= HttpUtility.HtmlEncode(welnoRen.Model.Server.welnoRenOptInServiceWebSiteUrl) %></p>
<table class="form">
<tr><td><welnoRen:HtmlEncoder ID="HtmlEncoder1" runat="server" Text="E-mail address" /></td>
<td><welnoRen:EmailTextBox ID="_txtUserName" runat="server" Text='<%# CurrentContainer.welnoRenOptInServiceLogin %>' /></td></tr>
<tr><td><welnoRen:HtmlEncoder ID="HtmlEncoder2" runat="server" Text="Password" /></td>
<td><welnoRen:TextBox ID="_txtPassword" runat="server" TextMode="Password" /></td></tr>
</table>
<div class="bb">
<welnoRen:PreviousButton ID="_btPrevious" runat="server" OnClick="_btPrevious_Click" /><ap:HtmlWhitespace ID="HtmlWhiteSpace1" runat="server" />
<welnoRen:NextButton ID="_btNext" runat="server" OnClick="_btNext_Click" /><ap:HtmlWhitespace ID="HtmlWhiteSpace2" runat="server" />
<welnoRen:CancelButton ID="_btCancel" runat="server" OnClick="_btCancel_Click" />
</div>
</asp:Content>
