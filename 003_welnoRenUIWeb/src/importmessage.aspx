<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.importmessage" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header ID="Header1" runat="server" Text='<%# ImportMessageLbl %>' />
<ap:FileUpload ID="_fu" runat="server" OnFileReceived="_fu_FileReceived" />
<welnoRen:ImportMessageButton ID="_btImport" runat="server" OnClick="_btImport_Click" /><ap:HtmlWhitespace ID="HtmlWhiteSpace1" runat="server" /><welnoRen:CancelButton ID="_btCancel" runat="server" />
</asp:Content>
