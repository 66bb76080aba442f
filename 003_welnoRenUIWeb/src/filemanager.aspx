<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.filemanager" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:WelnorenFileBrowser ID="_fb" runat="server" OnFolderChange="_fb_FolderChange" />
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:WebPart ID="_wpManagement" runat="server" Name="Files" Items='<%# WebPartItems %>' OnClick="_wpManagement_Click" />
</asp:Content>
