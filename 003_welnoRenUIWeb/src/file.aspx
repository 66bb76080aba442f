<%@ Page Language="C#" Inherits="welnoRen.UI.Web.file" EnableViewState="false" %>
