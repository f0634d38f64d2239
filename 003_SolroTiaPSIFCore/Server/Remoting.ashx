<%@ WebHandler Language="C#" Class="Leopard.Remoting.LeopardRemotingHttpHandler" %>
