using System;
using Microsoft.Extensions.Logging;

namespace PELDEBEX.Utils.Common
{
    /// <summary>
    /// Creates the loggers of the program: warnings and errors go to the console.
    /// </summary>
    public static class AppLogger
    {
        private static readonly ILoggerFactory Factory = LoggerFactory.Create(builder => builder
            .SetMinimumLevel(LogLevel.Warning)
            .AddConsole());

        /// <summary>
        /// Creates a logger named after a type.
        /// </summary>
        public static ILogger CreateLogger(Type type)
        {
            return type == null ? Factory.CreateLogger("PELDEBEX") : Factory.CreateLogger(type);
        }
    }
}
