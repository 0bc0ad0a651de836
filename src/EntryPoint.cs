/*
 * Sets up the plugin for the Resto.Front.Api host. The constructor builds a Serilog logger that
 * writes to an HTTP endpoint, to Sentry and to the host log, then initializes the plugin context
 * and starts the plugin with a stack that collects subscriptions. Dispose stops the plugin,
 * releases those subscriptions newest first, and flushes the logger.
 */
using Plugin.Extensions;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry;
using Sentry.Serilog;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using static Plugin.Consts;

namespace Plugin
{
    [PluginLicenseModuleId(PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
	{
		private readonly Stack<IDisposable> subscriptions;

		public EntryPoint()
		{
			subscriptions = new Stack<IDisposable>();

			// Any startup failure is written to the host log instead of escaping the constructor,
			// and subscriptions pushed before the failure are still released by Dispose.
			try
			{
				InitializeComponents();
				TestPlugin.Plugin.Run(subscriptions, ReleaseVersion);

			}
			catch (Exception e)
			{
				PluginContext.Log.Error(e.Message, e);
			}
		}

        private void InitializeComponents()
        {
			//Инициализируем логгер
            InitializeLogger();

            //Инициализируем поля контекста
            TestPlugin.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", ProjectName)
                .Enrich.WithProperty("SourceName", SourceName)
                .Enrich.WithProperty("ReleaseVersion", ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", ReleaseType)
                .WriteTo.Http(ElkUrl, queueLimitBytes: null)
                .WriteTo.Sentry(o =>
                {
                    o.Dsn = SentryDsn;
                    o.SendDefaultPii = true;
                    o.StackTraceMode = StackTraceMode.Enhanced;
                    o.Environment = ReleaseType;
                    o.Release = ReleaseVersion;
                    // Events below Warning are neither sent to Sentry nor kept as breadcrumbs,
                    // while the HTTP and host sinks are not limited by these two settings.
                    o.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Warning;
                    o.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
                    o.DefaultTags.Add("ProjectName", ProjectName);
                    o.DefaultTags.Add("SourceName", SourceName);
                    o.DefaultTags.Add("ReleaseVersion", ReleaseVersion);
                    o.DefaultTags.Add("ReleaseType", ReleaseType);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        public void Dispose()
		{
			try
			{
				TestPlugin.Plugin.Stop();
			}
			catch (Exception ex)
			{
				PluginContext.Log.Error(ex.Message, ex);
			}

			// Popping disposes subscriptions in reverse order of registration, and each failure is
			// logged so the loop goes on and one bad subscription does not keep the rest alive.
			while (subscriptions.Any())
			{
				try
				{
					subscriptions.Pop().Dispose();
				}
				catch (Exception ex)
				{
					PluginContext.Log.Error(ex.Message, ex);
				}
			}

			// This flushes queued Serilog events, so the closing message is written straight to
			// the host log rather than through the closed Serilog logger.
			Log.CloseAndFlush();
			PluginContext.Log.Info("Plugin stopped.");
		}
	}
}
