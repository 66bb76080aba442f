<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.listcongratulations" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<p><%# HttpUtility.HtmlEncode(GetCongratulations()) %></p>
<p><%# HttpUtility.HtmlEncode(CurrentContainer.ExtraComment ?? string.Empty) %></p>
<div class="bb">
<welnoRen:PreviousButton ID="_btPrevious" runat="server" OnClick="_btPrevious_Click" />
<welnoRen:FinishButton ID="_btNext" runat="server" OnClick="_btNext_Click" />
<welnoRen:CancelButton ID="_btCancel" runat="server" OnClick="_btCancel_Click" />
</div>
</asp:Content>
