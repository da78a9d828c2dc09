using System.Collections.Generic;

namespace EVDAFEN
{
	public interface IMetricsService : IService
	{
		void LogEvent(string pLogEvent);

		void LogEventWithParameters(string pLogEvent, Dictionary<string, string> pParameters);

		void BeginTimedEvent(string pLogEvent);

		void BeginTimedEventWithParameters(string pLogEvent, Dictionary<string, string> pParameters);

		void EndTimedEvent(string pLogEvent);

		bool SupportsTimedEvents { get; }

		bool SupportsEventParameters { get; }
	}
}
