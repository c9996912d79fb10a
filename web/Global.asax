<%@ Application Inherits="GlobalApp.BaseHttpApp" Language="C#" %>
