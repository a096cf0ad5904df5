// Stands in for the retired web search service's XML interface: an HTTP server on this machine
// that searches the pages of pages.txt. The plugin reaches it as its HTTP proxy (http_proxy).
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;

namespace SearchApi
{
    public class Program
    {
        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? int.Parse(args[0]) : 8088);
            Thread.Sleep(Timeout.Infinite);
        }

        // Answers requests to any host on the port, on a background thread
        public static void Start(int port)
        {
            string[] pages = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "pages.txt"));
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://+:" + port + "/");
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    Answer(listener.GetContext(), pages);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private static void Answer(HttpListenerContext context, string[] pages)
        {
            NameValueCollection query = context.Request.QueryString;
            XNamespace api = "http://schemas.microsoft.com/LiveSearch/2008/04/XML/element";
            XNamespace web = "http://schemas.microsoft.com/LiveSearch/2008/04/XML/web";

            // A page matches when its URL or description holds every word of the query
            string[] words = query["Query"].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string[][] matches = pages.Where(page => words.All(word => page.Contains(word, StringComparison.OrdinalIgnoreCase)))
                .Select(page => page.Split('\t')).ToArray();
            int offset = int.Parse(query["Web.Offset"]);

            XElement response = new XElement(api + "SearchResponse", new XAttribute("Version", query["Version"]),
                new XElement(api + "Query", new XElement(api + "SearchTerms", query["Query"])),
                // A blank query is refused with an error document, which has no web section
                words.Length == 0 ? new XElement(api + "Errors", new XElement(api + "Error", new XElement(api + "Message", "The query is empty"))) :
                new XElement(web + "Web", new XElement(web + "Total", matches.Length), new XElement(web + "Offset", offset),
                    new XElement(web + "Results", matches.Skip(offset).Take(int.Parse(query["Web.Count"])).Select(page =>
                        new XElement(web + "WebResult", new XElement(web + "Url", page[0]), new XElement(web + "Description", page[1]))))));
            response.Save(context.Response.OutputStream);
            context.Response.Close();
        }
    }
}
