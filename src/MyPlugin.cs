using System;
using System.Text;
using AdiIRCAPI;
using System.IO;
using System.Net;
using System.Xml;

namespace SearchPlugin
{
    public class MyPlugin : IPlugin
    {



        #region Properties
        public string Description { get { return myDescription; } }
        public string Author { get { return myAuthor; } }
        public string Name { get { return myName; } }
        public string Version { get { return myVersion; } }
        public string Email { get { return myEmail; } }

        /// <summary>
        /// Note:the host is an interface or communication layer 
        /// between your plugin and AdiIRC.  It allows you to 
        /// access easily anything you need in AdiRC
        /// </summary>
        public IPluginHost Host { get { return myHost; } set { myHost = value; } } 

        public ITools Tools { get { return myTools; } set { myTools = value; } }
        #endregion

        #region private variables
        private static int offset;
        private static int total;
        private string myName = "Pririnor plugin";
        private string myDescription = "Pririnor plugin for AdiIRC";
        private string myAuthor = "Sample Author";
        private string myVersion = "1.0.0";
        private string myEmail = "admin@plugin.example";

        private IPluginHost myHost = null;
        private ITools myTools = null;
        #endregion


        public void Initialize()
        {
            //Hook a command
            myHost.HookCommand(this, "/search", "/search [query]", "Starts a bing search");

            // Catches any command sent by AdiIRC to a hooked or plugin defined command
            myHost.OnCommand += myHost_OnCommand;
        }


        /// <summary>
        /// this handles the command we hooked above!
        /// This also handles any command hooked by 
        /// another plugin or AdiRC. Make sure error
        /// check what command is being passed because
        /// this will fire off alot!!!
        /// </summary>      
        void myHost_OnCommand(Object Window, string Command, string Args)
        {
            // The comparison ignores case, so "/SEARCH" also matches. Every other command is
            // passed over silently.
            if (string.Compare(Command, "/search", true) == 0)
            {
                // Args is read without a null check, so a null Args would throw here.
                if (Args.Length == 0)
                {
                    myHost.NotifyUser("Syntax is /search [query]");
                }
                else
                {
                    BeginSearch(Args, 4);
                }
            }
        }



        public void BeginSearch(string terms, int count)
        {
            StringBuilder b = new StringBuilder();
            b.Append("http://api.bing.net/xml.aspx?");
            b.Append("AppId=YOUR_BING_APP_ID");
            // A null query becomes an empty one; escaping keeps spaces, '&' and '=' in the query
            // from splitting or adding URL parameters.
            b.Append("&Query=" + Uri.EscapeDataString(terms ?? string.Empty));
            b.Append("&Sources=Web");
            b.Append("&Version=2.0");
            b.Append("&Market=en-us");
            b.Append("&Adult=Moderate");
            // count is the number of results asked for; the command handler always passes 4.
            b.Append("&Web.Count=" + count);
            b.Append("&Web.Offset=0");
            b.Append("&Web.Options=DisableHostCollapsing+DisableQueryAlterations");

            HttpWebRequest http = WebRequest.Create(b.ToString()) as HttpWebRequest;

            try
            {
                using HttpWebResponse response = http.GetResponse() as HttpWebResponse;
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                // XmlResolver is null, so a DTD or external entity reference in the response is
                // not fetched while the document is loaded.
                xmldoc.Load(response.GetResponseStream());
                XmlNamespaceManager ns = new XmlNamespaceManager(xmldoc.NameTable);
                ns.AddNamespace("api", "http://schemas.microsoft.com/LiveSearch/2008/04/XML/element");
                XmlNodeList errorList = xmldoc.DocumentElement.SelectNodes("./api:Errors/api:Error", ns);
                // An error document has no web section: its messages are shown instead of results
                foreach (XmlNode error in errorList)
                {
                    myHost.NotifyUser(error.SelectSingleNode("./api:Message", ns).InnerText);
                }
                if (errorList.Count == 0)
                {
                    DisplayResults(xmldoc.DocumentElement, ns);
                }
            }
            catch (WebException ex)
            {
                // A network failure or error status is shown to the user rather than thrown into the
                // host, and an error status's response is released
                ex.Response?.Close();
                myHost.NotifyUser(ex.Message);
            }
        }


        private void DisplayResults(XmlNode root, XmlNamespaceManager nsmgr)
        {
            nsmgr.AddNamespace("web", "http://schemas.microsoft.com/LiveSearch/2008/04/XML/web");
            XmlNode web = root.SelectSingleNode("./web:Web", nsmgr);
            // Each WebResult found is shown as two notices, the summary first and then the link.
            // No results means nothing is shown.
            XmlNodeList webResults = web.SelectNodes("./web:Results/web:WebResult", nsmgr);
            string queryVersion = root.SelectSingleNode("./@Version", nsmgr).InnerText;
            string queryTerms = root.SelectSingleNode("./api:Query/api:SearchTerms", nsmgr).InnerText;
            // When the Offset or Total text is not an integer, TryParse leaves the field at 0
            // rather than throwing. Both fields are static, so every plugin instance shares the
            // last values.
            int.TryParse(web.SelectSingleNode("./web:Offset", nsmgr).InnerText, out offset);
            int.TryParse(web.SelectSingleNode("./web:Total", nsmgr).InnerText, out total);

            foreach (XmlNode webResult in webResults)
            {
                string url = webResult.SelectSingleNode("./web:Url", nsmgr).InnerText;
                string snippet = webResult.SelectSingleNode("./web:Description", nsmgr).InnerText;
                myHost.NotifyUser(snippet);
                myHost.NotifyUser(url);
            }

        }

        public void Dispose()
        {
            // called when plugin dissabled/unloaded
        }


    }


}
