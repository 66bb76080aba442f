<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.listcheckaddrconfirm" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<p><%# HttpUtility.HtmlEncode(GetHeaderString()) %></p>
<asp:Table ID="_tbl" runat="server" CssClass="rpt" CellSpacing="0" />
<div class="bb">
<welnoRen:PreviousButton ID="_btPrevious" runat="server" OnClick="_btPrevious_Click" />
<welnoRen:SaveButton ID="_btSave" runat="server" OnClick="_btSave_Click" />
<welnoRen:CancelButton ID="_btCancel" runat="server" OnClick="_btCancel_Click" />
</div>
</asp:Content>
