// Stands in for the IRC client's plugin API: only the members that MyPlugin and the host call.
namespace AdiIRCAPI
{
    public delegate void Command(object Window, string Command, string Args);

    public interface IPluginHost
    {
        event Command OnCommand;
        void HookCommand(IPlugin plugin, string command, string syntax, string description);
        void NotifyUser(string message);
    }

    public interface IPlugin
    {
        string Name { get; }
        string Description { get; }
        string Author { get; }
        string Version { get; }
        string Email { get; }
        IPluginHost Host { get; set; }
        ITools Tools { get; set; }
        void Initialize();
        void Dispose();
    }

    public interface ITools
    {
    }
}
