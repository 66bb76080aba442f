<%@ Page Language="C#" Inherits="welnoRen.UI.Web.iframeerror" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Error</title></head>
<body>
<form id="frm" runat="server">
<div class="error"><welnoRen:HtmlEncoder ID="HtmlEncoder1" runat="server" Text='<%# Message %>' /></div>
</form>
</body>
</html>
