using Resto.Front.Api;
using Serilog;
using System;
using System.Collections.Generic;
using Xunit;

namespace Plugin.Tests
{
    /// <summary>
    /// One class, so that tests sharing Serilog's Log, the till log and the Sentry SDK never run in parallel.
    /// </summary>
    public sealed class EntryPointTests : IDisposable
    {
        private readonly ILog _tillLog = PluginContext.Log;
        private readonly RecordingLog _log = new RecordingLog();

        public EntryPointTests()
        {
            PluginContext.Log = _log;
        }

        public void Dispose()
        {
            PluginContext.Log = _tillLog;
        }

        [Fact]
        public void LoadAndUnloadReachTheTillLog()
        {
            new EntryPoint().Dispose();

            Assert.Equal(new[]
            {
                "Info Plugin context initialized.",
                "Info Plugin started, version 0.1.69.",
                "Info Plugin stopping.",
                "Info Plugin stopped.",
            }, _log.Lines);
        }

        [Fact]
        public void EachLevelReachesItsTillLogMethod()
        {
            using (new EntryPoint())
            {
                _log.Lines.Clear();

                Log.Error(new InvalidOperationException("boom"), "failed");
                Log.Error("failed alone");
                Log.Information("informed");
                Log.Warning("warned");
                Log.Fatal("fatal");

                Assert.Equal(new[]
                {
                    "Error failed | boom",
                    "Error failed alone",
                    "Info informed",
                    "Warn warned",
                    "Warn fatal",
                }, _log.Lines);
            }
        }

        private sealed class RecordingLog : ILog
        {
            public List<string> Lines { get; } = new List<string>();

            public void Error(string message) => Lines.Add("Error " + message);
            public void Error(string message, Exception exception) => Lines.Add($"Error {message} | {exception.Message}");
            public void Info(string message) => Lines.Add("Info " + message);
            public void Warn(string message) => Lines.Add("Warn " + message);
        }
    }
}
