/*
 * Two logging pieces that act only on entries that carry an exception. UnhandledExceptionSender
 * raises UnhandledExceptionThrown with the exception so subscribers can react in-process.
 * UnhandledExceptionProvider creates UnhandledExceptionLogger instances that send the exception to
 * Raygun in the background. Both accept every log level and ignore the message text, so an entry
 * without an exception is dropped.
 */
using Microsoft.Extensions.Logging;
using Mindscape.Raygun4Net;
using Jaldezo.Shared.Config.Settings;

namespace Jaldezo.Client.Services
{
    public class UnhandledExceptionSender : Microsoft.Extensions.Logging.ILogger, IUnhandledExceptionSender
    {
        public event EventHandler<Exception> UnhandledExceptionThrown;

        public IDisposable BeginScope<TState>(TState state)
        {
            return null;
        }

        public bool IsEnabled(Microsoft.Extensions.Logging.LogLevel logLevel)
        {
            return true;
        }

        public void Log<TState>(Microsoft.Extensions.Logging.LogLevel logLevel, Microsoft.Extensions.Logging.EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (exception != null)
            {
                // Subscribers run synchronously on the logging call; with none attached the
                // exception is discarded.
                UnhandledExceptionThrown?.Invoke(this, exception);
            }
        }
    }

    public class UnhandledExceptionProvider : Microsoft.Extensions.Logging.ILoggerProvider
    {
        private ClientAppSettings Settings { get; }

        public UnhandledExceptionProvider(ClientAppSettings settings)
        {
            this.Settings = settings;
        }

        public Microsoft.Extensions.Logging.ILogger CreateLogger(string categoryName)
        {
            // Each call builds a new logger, and with it a new RaygunClient; the category name is
            // ignored.
            return new UnhandledExceptionLogger(Settings);
        }

        public void Dispose()
        {
        }

        public class UnhandledExceptionLogger : Microsoft.Extensions.Logging.ILogger
        {
            private RaygunClient Raygun { get; }

            public UnhandledExceptionLogger(ClientAppSettings settings)
            {
                // The API key is read when the logger is created, so a null RaygunSettings throws
                // a NullReferenceException at CreateLogger time.
                this.Raygun = new RaygunClient(settings.RaygunSettings.ApiKey);
            }

            public bool IsEnabled(Microsoft.Extensions.Logging.LogLevel logLevel)
            {
                return true;
            }

            public void Log<TState>(Microsoft.Extensions.Logging.LogLevel logLevel, Microsoft.Extensions.Logging.EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            {
                if (exception != null)
                {
                    // SendInBackground returns without waiting for delivery; the log level, event
                    // id and formatted message are not sent along.
                    Raygun.SendInBackground(exception);
                }
            }

            public IDisposable BeginScope<TState>(TState state)
            {
                // Scopes are accepted but carry nothing, and disposing them does nothing.
                return new NoopDisposable();
            }

            private class NoopDisposable : IDisposable
            {
                public void Dispose()
                {
                }
            }
        }
    }
}
