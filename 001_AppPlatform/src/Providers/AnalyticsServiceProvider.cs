/*
 * Sends each analytics event to every injected analytics service. Each service call is started as
 * its own background task and is not awaited, so TrackEvent returns before any service has run.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using App.Platform.Services.AnalyticsService;

namespace App.Platform.Providers
{
    public class AnalyticsServiceProvider : IAnalyticsServiceProvider
    {
        readonly ILoggingServiceProvider _logger;

        readonly IEnumerable<IAnalyticsService> _services;

        public AnalyticsServiceProvider(ILoggingServiceProvider logger, IEnumerable<IAnalyticsService> analytics)
        {
            _services = analytics;
            _logger = logger;
        }

        public void TrackEvent(string name, IDictionary<string, string> data = null)
        {
            try
            {
                foreach (var analyticsService in _services)
                {
                    // The catch below only sees failures from enumerating the services or starting
                    // a task; an exception thrown by a service's TrackEvent stays inside its task.
                    Task.Factory.StartNew(() => analyticsService.TrackEvent(name, data));
                }
            }
            catch (Exception ex)
            {
                _logger.Debug(ex);
            }
        }
    }
}
