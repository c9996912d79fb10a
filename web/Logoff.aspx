<%@ Page Language="C#" Inherits="Logoff" %>
