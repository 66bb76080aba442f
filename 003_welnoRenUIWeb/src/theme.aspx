<%@ Page Language="C#" MasterPageFile="~/_default.master" Inherits="welnoRen.UI.Web.theme" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<p>Theme</p>
<asp:ListBox ID="_lstTheme" runat="server" Rows="8" AutoPostBack="true" DataSource='<%# InstalledThemes %>' SelectedValue='<%# GetSelectedTheme() %>' OnSelectedIndexChanged="_lstTheme_SelectedIndexChanged" />
<welnoRen:CreateBar ID="_sb" runat="server" />
</asp:Content>
