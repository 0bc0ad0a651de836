/*
 * Tests drive EntryPoint with a RecordingLog installed as the till log and check what reaches it.
 * One test also starts a Receiver on port 5081 that stands in for both ELK and Sentry, and sorts
 * request bodies by path. SENTRY_DSN and ELK_URL are set inside single tests and cleared in
 * Dispose. xUnit builds a new instance for each test and disposes it afterwards, so each test gets
 * a fresh log and a clean environment.
 */
using LogServer;
using Resto.Front.Api;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;

namespace Plugin.Tests
{
    // One class, as these tests share Serilog's Log, the till log and the Sentry SDK.
    public sealed class EntryPointTests : IDisposable
    {
        private readonly RecordingLog _log = new RecordingLog();

        public EntryPointTests()
        {
            // The till log is set before any EntryPoint is built, so load messages land in _log
            // too.
            PluginContext.Log = _log;
        }

        public void Dispose()
        {
            // Without clearing these, a later test would load with the previous test's addresses.
            Environment.SetEnvironmentVariable("SENTRY_DSN", null);
            Environment.SetEnvironmentVariable("ELK_URL", null);
        }

        [Fact]
        public void LoadAndUnloadReachTheTillLog()
        {
            // Version 0.1.69 shows without quotes because of the :l format in Plugin.Run; the
            // final line is written on unload, after Plugin.Stop.
            new EntryPoint().Dispose();

            Assert.Equal(
                new[] { "Info Plugin context initialized.", "Info Plugin started, version 0.1.69.", "Info Plugin stopping.", "Info Plugin stopped." },
                _log.Lines);
        }

        [Fact]
        public void EachLevelReachesItsTillLogMethod()
        {
            using (new EntryPoint())
            {
                // Load lines are dropped so that only the five calls below are compared.
                _log.Lines.Clear();

                Log.Error(new InvalidOperationException(), "failed");
                Log.Error("failed alone");
                Log.Information("informed");
                Log.Warning("warned");
                Log.Fatal("fatal");

                // Error with an exception goes to the two-argument Error and is recorded with the
                // exception's type name; Fatal is expected under Warn.
                Assert.Equal(
                    new[] { "Error failed | InvalidOperationException", "Error failed alone", "Info informed", "Warn warned", "Warn fatal" },
                    _log.Lines);
            }
        }

        [Fact]
        public void EventsReachElkAndFromWarningSentry()
        {
            var elk = new StringBuilder();
            var sentry = new StringBuilder();
            Environment.SetEnvironmentVariable("SENTRY_DSN", "http://key@127.0.0.1:5081/1");
            Environment.SetEnvironmentVariable("ELK_URL", "http://127.0.0.1:5081/");

            // EntryPoint is disposed before the listener, so anything it sends on unload still
            // finds the listener open. Requests to "/" count as ELK and all other paths as Sentry.
            using (Receiver.Start("http://127.0.0.1:5081/", (path, body) => (path == "/" ? elk : sentry).Append(body)))
            using (new EntryPoint())
            {
                Log.Warning("warned");
                Log.Information("informed");
            }

            // These are substrings of the JSON bodies that both receivers must contain. Sentry
            // must also carry release and environment, and only ELK gets the Information event.
            var both = new[] { "warned", "ProjectName\":\"iiko-sdk-v7", "SourceName\":\"plugin", "ReleaseVersion\":\"0.1.69", "ReleaseType\":\"dev" };
            Assert.All(both.Append("informed"), s => Assert.Contains(s, elk.ToString()));
            Assert.All(both.Append("release\":\"0.1.69").Append("environment\":\"dev"), s => Assert.Contains(s, sentry.ToString()));
            Assert.DoesNotContain("informed", sentry.ToString());
        }

        [Fact]
        public void FailedLoadIsLoggedAndUnloadStillEnds()
        {
            Environment.SetEnvironmentVariable("SENTRY_DSN", "not an address");

            // The invalid DSN must make load fail with a UriFormatException logged first, while
            // unload still logs its last line.
            new EntryPoint().Dispose();

            Assert.EndsWith("| UriFormatException", _log.Lines.First());
            Assert.Equal("Info Plugin stopped.", _log.Lines.Last());
        }

        private sealed class RecordingLog : ILog
        {
            /// <summary>
            /// The list is public so the tests can read it and clear it.
            /// </summary>
            public readonly List<string> Lines = new List<string>();

            public void Error(string message) => Lines.Add("Error " + message);
            /// <summary>
            /// Only the exception's type name is kept, so the assertions do not depend on its
            /// message or stack trace.
            /// </summary>
            public void Error(string message, Exception exception) => Lines.Add($"Error {message} | {exception.GetType().Name}");
            public void Info(string message) => Lines.Add("Info " + message);
            public void Warn(string message) => Lines.Add("Warn " + message);
        }
    }
}
