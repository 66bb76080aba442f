<%@ WebService Language="C#" Class="OptInService.ListService, OptInService" %>
