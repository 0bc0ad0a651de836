using System;

namespace Plugin
{
    public static class Consts
    {
		/// <summary>
		/// Read by the PluginLicenseModuleId attribute on EntryPoint, so it must stay a
		/// compile-time constant.
		/// </summary>
		public const int PluginLicenseModuleId = 21016318;

		// Read each time the logger is built, so a run can point them elsewhere.
		public static string SentryDsn => Environment.GetEnvironmentVariable("SENTRY_DSN") ?? "https://PUBLIC_KEY@sentry.example/PROJECT_ID";
		public static string ElkUrl => Environment.GetEnvironmentVariable("ELK_URL") ?? "https://logs.example";

		/// <summary>
		/// Sent as a log property, a Sentry release and tag, and passed to Run.
		/// </summary>
		public const string ReleaseVersion = "0.1.69";
		public const string ReleaseType = "dev";

		public const string ProjectName = "iiko-sdk-v7";
		public const string SourceName = "plugin";

		public const string PluginName = "TestPlugin";
    }
}
