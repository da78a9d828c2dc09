/*
 * Abstract metrics interface. Subclasses report whether they handle timed events and event
 * parameters, are set up through Initialize, and log plain, parameterized and timed events, where
 * BeginTimedEvent starts an event and EndTimedEvent stops it by name.
 */
using System.Collections.Generic;

namespace EVDAFEN
{
	public abstract class MetricsManager
	{
		public abstract bool SupportsTimedEvents { get; }
		public abstract bool SupportsEventParameters { get; }

		public abstract void Initialize();

		public abstract void LogEvent(string pLogEvent);
		public abstract void LogEvent(string pLogEvent, Dictionary<string, string> pParameters);

		public abstract void BeginTimedEvent(string pLogEvent, Dictionary<string, string> pParameters);
		public abstract void BeginTimedEvent(string pLogEvent);
		public abstract void EndTimedEvent(string pLogEvent);
	}
}
