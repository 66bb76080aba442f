<%@ Control Language="C#" Inherits="welnoRen.UI.Web._head" %>
<script type="text/javascript" src="<%= ResolveUrl("~/scripts/welnoRen.js") %>"></script>
<%= Include %>
