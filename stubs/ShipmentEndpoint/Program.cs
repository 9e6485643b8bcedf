// Stand-in for the remote shipment endpoint that Helper posts shipment requests to, which cannot
// be had on these machines. Usage: ShipmentEndpoint <prefix> <username> <password> [token]
// It accepts Basic of those credentials or Bearer of the token, reads the request XML and answers
// with the DataTarget Type and Key it read.
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;

var listener = new HttpListener();
listener.Prefixes.Add(args[0]);
listener.Start();
var accepted = new[] { "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(args[1] + ":" + args[2])) }
    .Concat(args.Skip(3).Select(token => "Bearer " + token)).ToList();
Console.WriteLine("Listening on " + args[0]);
while (true)
{
    var context = listener.GetContext();
    var answer = "";
    if (!accepted.Contains(context.Request.Headers["Authorization"]))
    {
        context.Response.StatusCode = 401;
    }
    else
    {
        try
        {
            var target = XDocument.Load(context.Request.InputStream).Descendants("DataTarget").Single();
            answer = new XElement("UniversalResponse", new XElement("Status", "Accepted"),
                new XElement("DataTarget", target.Elements("Type").Single(), target.Elements("Key").Single())).ToString(SaveOptions.DisableFormatting);
        }
        catch (Exception e) when (e is XmlException || e is InvalidOperationException)
        {
            context.Response.StatusCode = 400;
        }
    }
    Console.WriteLine("{0} {1} -> {2}", context.Request.HttpMethod, context.Request.Url, context.Response.StatusCode);
    var bytes = Encoding.UTF8.GetBytes(answer);
    context.Response.ContentType = "application/xml";
    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
    context.Response.Close();
}
