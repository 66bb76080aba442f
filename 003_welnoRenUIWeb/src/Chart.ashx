<%@ WebHandler Language="C#" Class="welnoRen.UI.Web.Chart" %>
