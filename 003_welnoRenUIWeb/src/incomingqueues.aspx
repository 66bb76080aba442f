<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.incomingqueues" %>
<%@ Register TagPrefix="uc" TagName="incomingqueues" Src="~/_incomingqueues.ascx" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<p>The mailing takes its incoming mail from the queues ticked here.</p>
<uc:incomingqueues ID="_incomingQueues" runat="server" />
<welnoRen:SaveBar ID="_sb" runat="server" />
</asp:Content>
