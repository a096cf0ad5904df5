// A plain stand-in for the IRC client: it loads MyPlugin, raises each typed line as a command
// and prints the plugin's notices.
using System;
using AdiIRCAPI;
using SearchPlugin;

namespace Host
{
    public class Program : IPluginHost
    {
        public event Command OnCommand;

        public void HookCommand(IPlugin plugin, string command, string syntax, string description)
        {
            Console.WriteLine(syntax + " - " + description);
        }

        public void NotifyUser(string message)
        {
            Console.WriteLine(message);
        }

        public static void Main(string[] args)
        {
            Program host = new Program();
            IPlugin plugin = new MyPlugin();
            Console.WriteLine(plugin.Name + " " + plugin.Version + ": " + plugin.Description + ", by " + plugin.Author + " <" + plugin.Email + ">");
            plugin.Host = host;
            plugin.Initialize();

            // Each line is a command and its args, split at the first space
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                int space = line.IndexOf(' ');
                string command = space < 0 ? line : line.Substring(0, space);
                string commandArgs = space < 0 ? "" : line.Substring(space + 1);
                host.OnCommand(null, command, commandArgs);
            }
            plugin.Dispose();
        }
    }
}
