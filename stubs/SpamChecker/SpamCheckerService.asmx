<%@ WebService Language="C#" Class="SpamChecker.SpamCheckerService, SpamChecker" %>
