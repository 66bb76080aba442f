<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.trackingexportfilter" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Text="Export the tracking: messages" />
<asp:RadioButton ID="rbCurrent" runat="server" GroupName="filter" Text="The messages of the current filter" Checked='<%# UseUserFilter %>' /><br />
<asp:RadioButton ID="rbDefault" runat="server" GroupName="filter" Text="All the messages" Checked='<%# !UseUserFilter %>' />
<div class="savebar">
<welnoRen:PreviousButton ID="btPrevious" runat="server" OnClick="btPrevious_Click" />
<ap:HtmlWhitespace ID="HtmlWhiteSpace2" runat="server" />
<welnoRen:NextButton ID="btNext" runat="server" OnClick="btNext_Click" />
<ap:HtmlWhitespace ID="HtmlWhiteSpace1" runat="server" />
<welnoRen:CancelButton ID="btCancel" runat="server" OnClick="btCancel_Click" />
</div>
</asp:Content>
