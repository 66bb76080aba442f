<%@ Application Language="C#" Inherits="OptInService.Global" %>
