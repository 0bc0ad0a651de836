/*
 * Logs plug-in start, with the given version, and stop through PluginContext.Log, which stays null
 * until PluginContext.Initialize runs.
 */
using System;
using System.Collections.Generic;

namespace Plugin.TestPlugin
{
    public static class Plugin
    {
        public static void Run(Stack<IDisposable> subscriptions, string version)
        {
            PluginContext.Log.Information("Plugin started, version {Version:l}.", version);
        }

        public static void Stop()
        {
            PluginContext.Log.Information("Plugin stopping.");
        }
    }
}
