<%@ Page Language="C#" Inherits="welnoRen.UI.Web.previewhtml" %>
