// Stand-in licence server (not the real licensing service): an HTTP listener on loopback that
// refuses every licence check it receives. Point the controller at it with
// ZENVATIX_LICENCE_URL=http://127.0.0.1:<port>/. Usage: LicenceServer [--port 5580]
using System;
using System.IO;
using System.Net;
using System.Text;

var port = args.Length == 2 && args[0] == "--port" ? int.Parse(args[1]) : 5580;
using var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"Licence server stand-in on http://127.0.0.1:{port}/, refusing every check");
while (true)
{
    HttpListenerContext context = listener.GetContext();
    using (var reader = new StreamReader(context.Request.InputStream))
        Console.WriteLine("licence check refused: " + reader.ReadToEnd());
    byte[] answer = Encoding.UTF8.GetBytes("{\"valid\": false, \"expired\": false, \"code\": 1, \"status\": \"LicenceInvalid\"}");
    context.Response.ContentType = "application/json";
    context.Response.OutputStream.Write(answer);
    context.Response.Close();
}
