// Stand-in for the ERP's SOAP service, which can't be had here: it answers each operation's request with its
// response message and a result that it numbers itself.
using System.Xml.Linq;

XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
var app = WebApplication.Create(args);
var count = 0;
app.MapPost("/soap/services/TKS2D365ServiceGroup", async (HttpRequest request) =>
{
    var operation = (await XDocument.LoadAsync(request.Body, LoadOptions.None, default)).Root.Element(soap + "Body").Elements().First().Name;
    var result = $"{operation.LocalName}-{Interlocked.Increment(ref count)}";
    var body = new XElement(operation.Namespace + (operation.LocalName + "Response"), new XElement(operation.Namespace + "result", result));
    return Results.Text(new XElement(soap + "Envelope", new XElement(soap + "Body", body)).ToString(), "text/xml; charset=utf-8");
});
app.Run();
