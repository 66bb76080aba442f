<%@ Control Language="C#" Inherits="welnoRen.UI.Web._head" %>
<%= Include %>
