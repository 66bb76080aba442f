<%@ Page Language="C#" Inherits="welnoRen.UI.Web.previewsms" %>
<!DOCTYPE html>
<html>
<body>
<pre><%# HttpUtility.HtmlEncode(Request.QueryString["Msg"]) %></pre>
</body>
</html>
