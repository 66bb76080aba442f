<%@ Page Language="C#" Inherits="welnoRen.UI.Web.file" %>
