<%@ Control Language="C#" Inherits="welnoRen.UI.Web._footer" %>
<div class="footer">
<welnoRen:Copyright ID="copyright" runat="server" />
<asp:HyperLink runat="server" NavigateUrl='<%# BugReportUrl %>' Visible='<%# BugReportEnabled %>' ToolTip='<%# ApplicationName %>' Text="Report a problem" />
</div>
