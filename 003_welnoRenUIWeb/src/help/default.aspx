<%@ Page Language="C#" Inherits="welnoRen.UI.Web.help._default" %>
