<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.eoslists" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<p>Lists of <%= HttpUtility.HtmlEncode(CurrentContainer.welnoRenOptInServiceLogin) %> at the opt-in list service</p>
<asp:ListBox ID="lstLists" runat="server" Rows="8" DataSource='<%# CurrentContainer.welnoRenOptInServiceLists %>' DataTextField="Name" DataValueField="ID" SelectedValue='<%# GetSelectedValue() %>' />
<div class="bb">
<welnoRen:PreviousButton ID="_btPrevious" runat="server" OnClick="_btPrevious_Click" /><ap:HtmlWhitespace ID="HtmlWhiteSpace1" runat="server" />
<welnoRen:NextButton ID="_btNext" runat="server" OnClick="_btNext_Click" /><ap:HtmlWhitespace ID="HtmlWhiteSpace2" runat="server" />
<welnoRen:CancelButton ID="_btCancel" runat="server" OnClick="_btCancel_Click" />
</div>
</asp:Content>
