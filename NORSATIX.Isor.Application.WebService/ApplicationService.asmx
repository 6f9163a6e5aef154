<%@ WebService Language="C#" Class="NORSATIX.Isor.Application.WebService.ApplicationService" %>
