<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.listcheckduplconfirm" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<p><%# HttpUtility.HtmlEncode(GetHeaderString()) %></p>
<asp:PlaceHolder runat="server" Visible='<%# _verifyAction == VerifyAction.Delete %>'><p>Of the records that share a value, the one ticked is kept.</p></asp:PlaceHolder>
<asp:PlaceHolder ID="_oContainer" runat="server" />
<div class="bb">
<welnoRen:PreviousButton ID="_btPrevious" runat="server" OnClick="_btPrevious_Click" />
<welnoRen:SaveButton ID="_btSave" runat="server" OnClick="_btSave_Click" />
<welnoRen:CancelButton ID="_btCancel" runat="server" OnClick="_btCancel_Click" />
</div>
</asp:Content>
