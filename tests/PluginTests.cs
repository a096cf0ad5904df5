using System;
using System.IO;
using System.Net;
using Xunit;

namespace Tests
{
    // One class, so that the tests that redirect the console and set the proxy run one at a time
    public class PluginTests
    {
        /// <summary>
        /// A static constructor runs once for the class, so one listener serves every test.
        /// </summary>
        static PluginTests()
        {
            SearchApi.Program.Start(18088);
        }

        // Runs the stand-in host as the start runs it, with the typed lines as its input
        private static string[] RunHost(string input, int port = 18088)
        {
            // The plugin reaches the search service as its HTTP proxy, so the last test's port 1
            // makes the request fail.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
            StringWriter output = new StringWriter();
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);
            Host.Program.Main(new string[0]);
            // Blank output lines are dropped, so they never count toward the expected lengths.
            return output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void LoadingPrintsThePluginAndItsHookAndOtherCommandsPrintNothing()
        {
            string[] lines = RunHost("/join #x\n");
            Assert.Equal(2, lines.Length);
            Assert.Contains("Pririnor plugin 1.0.0", lines[0]);
            Assert.Contains("/search [query] - Starts a bing search", lines[1]);
        }

        [Fact]
        public void SearchAloneShowsTheSyntax()
        {
            Assert.Equal("Syntax is /search [query]", RunHost("/search\n")[2]);
        }

        [Fact]
        public void SearchShowsFourResultsAsDescriptionThenUrl()
        {
            // The first five pages hold "irc"
            string[] pages = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "pages.txt"));
            string[] lines = RunHost("/SEARCH irc\n");
            // Two header lines plus four results of two lines each give 10, so only four of the
            // five matches appear.
            Assert.Equal(10, lines.Length);
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(pages[i].Split('\t')[1] + pages[i].Split('\t')[0], lines[2 + 2 * i] + lines[3 + 2 * i]);
            }
        }

        [Fact]
        public void QueryWithAmpersandArrivesWhole()
        {
            // Inside a query string a bare ampersand starts a new parameter, so the query must
            // reach the server encoded to arrive as "Q&A".
            Assert.Equal(new string[] { "Chat Q&A: answers to common questions", "http://www.example.net/faq" }, RunHost("/search Q&A\n")[2..]);
        }

        [Fact]
        public void ErrorDocumentShowsItsMessage()
        {
            // The host's args here are a single space, which the server splits into no words, so
            // it answers with its error document.
            Assert.Equal(new string[] { "The query is empty" }, RunHost("/search  \n")[2..]);
        }

        [Fact]
        public void UnreachableServiceIsShownAsANotice()
        {
            Assert.Contains("refused", Assert.Single(RunHost("/search irc\n", 1)[2..]));
        }
    }
}
