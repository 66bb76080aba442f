<%@ Page Language="C#" Inherits="welnoRen.UI.Web.help.error" %>
<!DOCTYPE html>
<html>
<head><title>Help</title></head>
<body>
<p>No help page is available for <%# HelpID %>.</p>
</body>
</html>
