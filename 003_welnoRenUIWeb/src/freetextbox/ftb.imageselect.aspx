<%@ Page Language="C#" MasterPageFile="~/_popup.master" Inherits="welnoRen.UI.Web.FreeTextBox.ftb_imageselect" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<p>Choose an image of the project</p>
<welnoRen:WelnorenFileBrowser ID="_fb" runat="server" MultiSelection="false" Filter='<%# ImageFilter %>' />
<welnoRen:OkButton ID="_btOk" runat="server" /> <welnoRen:CancelButton ID="_btCancel" runat="server" />
</asp:Content>
