<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.conditionschedule" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Icon='<%# GetHeaderIcon() %>' Text='<%# GetHeaderText() %>' HelpID='<%# GetConditionHelpID() %>' />
<p>The message arrives in the half hours marked here:</p>
<welnoRen:Scheduler ID="_oScheduler" runat="server" Schedule='<%# Condition.Schedule %>' SaveBar='<%# _sb %>' />
<welnoRen:SaveBar ID="_sb" runat="server" />
</asp:Content>
