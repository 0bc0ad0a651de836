/*
 * Initialize binds Log to the global Serilog logger current at that moment and adds a PluginName
 * property; Log is null before it.
 */
using Serilog;
using static Plugin.Consts;

namespace Plugin.TestPlugin
{
    public static class PluginContext
    {
        public static ILogger Log { get; private set; }

        public static void Initialize()
        {
            Log = Serilog.Log.ForContext("PluginName", PluginName);
            Log.Information("Plugin context initialized.");
        }
    }
}
