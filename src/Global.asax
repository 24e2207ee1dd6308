<%@ Application Inherits="IxveTix.Global" Language="C#" %>
