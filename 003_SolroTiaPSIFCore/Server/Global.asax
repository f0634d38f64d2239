<%@ Application Language="C#" Inherits="SolroTia.PSIF.Server.Global" %>
