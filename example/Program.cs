// Usage: Example <endpoint uri> <username> <password> <data target key>
// Saves a send target as SQL, then posts a shipment request for the key to it.
using System;
using System.Linq;
using Library;
using Library.SQLGenerator;
using Serilog;

var send = new tblSend
{
    id = 1,
    uri = args[0],
    username = args[1],
    password = args[2],
    type = "ForwardingShipment",
    company_code = "CPH",
    enterprise_id = "ENT",
    server_id = "TST",
};
var fields = typeof(tblSend).GetProperties().ToDictionary(p => p.Name, p => p.GetValue(send));
Console.WriteLine(SQLGenerator.GetUpsert("tblSend", fields, "id"));

var request = Helper.XMLXUSRequestString(send.type, args[3], send.company_code, send.enterprise_id, send.server_id);
using var log = new LoggerConfiguration().WriteTo.Console().CreateLogger();
var response = await Helper.PostAsyncData(request, new Uri(send.uri), send.username, send.password, log, "Shipment request for " + args[3]);
Console.WriteLine("Response: " + response);
