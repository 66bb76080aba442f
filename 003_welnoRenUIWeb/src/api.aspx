<%@ Page Language="C#" Inherits="welnoRen.UI.Web.ApiPage" %>
