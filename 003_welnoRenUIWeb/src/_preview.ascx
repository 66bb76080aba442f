<%@ Control Language="C#" Inherits="welnoRen.UI.Web.PreviewCtrl" %>
<script type="text/javascript">
function adjustLayout() {
	var f = document.getElementById('previewFrame');
	if (f) f.style.height = Math.max(200, window.innerHeight - f.getBoundingClientRect().top - 30) + 'px';
}
</script>
<table class="form" width="99%">
<tr id="_trAnalysis" runat="server"><td colspan="2">
<asp:UpdatePanel ID="SpamPanel" runat="server" UpdateMode="Conditional">
<Triggers><asp:AsyncPostBackTrigger ControlID="_btnCheckSpam" EventName="Click" /></Triggers>
<ContentTemplate>
<asp:UpdateProgress ID="UpdateProgress1" runat="server" AssociatedUpdatePanelID="SpamPanel"><ProgressTemplate>Checking...</ProgressTemplate></asp:UpdateProgress>
<ap:HtmlDiv ID="_lblSpamAnalyzeDiv" runat="server">
<asp:Panel ID="Panel1" runat="server">
<ap:HtmlEncoder ID="_lblSpamAnalyze" runat="server" />
<% if (_imgExpandCollapse.Visible) { %><asp:Label ID="_lblDetails" runat="server" Text="Details" /><% } %>
<asp:ImageButton ID="_imgExpandCollapse" runat="server" ImageUrl="~/images/expand.gif" Visible="false" OnClientClick="return false;" />
</asp:Panel>
<asp:Panel ID="Panel2" runat="server" />
</ap:HtmlDiv>
<ajaxToolkit:CollapsiblePanelExtender ID="cpe" runat="server" Enabled="false" TargetControlID="Panel2" ExpandControlID="Panel1" CollapseControlID="Panel1" Collapsed="true" />
</ContentTemplate>
</asp:UpdatePanel>
</td></tr>
<tr><td>From</td><td><%# HttpUtility.HtmlEncode(GetHeader("From")) %></td></tr>
<tr><td>To</td><td><%# HttpUtility.HtmlEncode(GetHeader("To")) %></td></tr>
<tr><td>Subject</td><td><%# HttpUtility.HtmlEncode(GetHeader("Subject")) %></td></tr>
<tr><td>Date</td><td><%# HttpUtility.HtmlEncode(GetHeader("Date")) %></td></tr>
<tr><td>Priority</td><td><%# HttpUtility.HtmlEncode(Priority) %></td></tr>
<tr><td>Attachments</td><td><asp:ListBox ID="_lstAttachments" runat="server" Rows="3" DataSource='<%# Attachments %>' DataTextField="Name" /></td></tr>
<tr><td colspan="2">
<welnoRen:RollOverButton ID="_btnRefresh" runat="server" Text="Refresh" ImageUrl="~/images/refresh.gif" OnClick="_btnRefresh_Click" />
<welnoRen:RollOverButton ID="_btnOpen" runat="server" Text="Open" ImageUrl="~/images/mil.gif" OnClick="_btnOpen_Click" />
<welnoRen:SendButton ID="_btnTest" runat="server" Text="Test" OnClick="_btnTest_Click" />
<ap:HtmlWhitespace ID="HtmlWhiteSpace1" runat="server" />
<welnoRen:AntiSpamButton ID="_btnCheckSpam" runat="server" OnClick="_btnCheckSpam_Click" />
</td></tr>
</table>
<iframe id="previewFrame" src="<%# HttpUtility.HtmlAttributeEncode(FrameUrl) %>" width="99%" height="400"></iframe>
