/*
 * Forwards each Serilog event to the host's PluginContext.Log after rendering its message with the
 * format provider given at construction.
 */
using Resto.Front.Api;
using Serilog.Core;
using Serilog.Events;
using System;

namespace Plugin.LogEventSinks
{
    public class IikoSink : ILogEventSink
    {
        private readonly IFormatProvider _formatProvider;

        public IikoSink(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        public void Emit(LogEvent logEvent)
        {
            var renderMessage = logEvent.RenderMessage(_formatProvider);

            // An Error event passes its exception along when it has one, and an Information event
            // maps to Info, while every other level, Fatal and Debug included, is written as Warn.
            if (logEvent.Level == LogEventLevel.Error)
            {
                if (logEvent.Exception != null)
                {
                    PluginContext.Log.Error(renderMessage, logEvent.Exception);
                }
                else
                {
                    PluginContext.Log.Error(renderMessage);
                }
            }
            else if (logEvent.Level == LogEventLevel.Information)
            {
                PluginContext.Log.Info(renderMessage);
            }
            else
            {
                PluginContext.Log.Warn(renderMessage);
            }
        }
    }
}
