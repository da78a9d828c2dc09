// Stands in for the DeltaDNA analytics SDK that the Quaravel SDK carries (namespace Quaravel.DeltaDNA):
// the event and product builders, the popup event arguments, and an event collector that keeps
// every event in a list and logs it. Nothing is sent.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Quaravel.DeltaDNA
{
	/// <summary>
	/// Builds an event's parameters; nested builders become nested dictionaries.
	/// </summary>
	public class EventBuilder
	{
		private Dictionary<string, object> _parameters = new Dictionary<string, object>();

		public EventBuilder AddParam(string pKey, object pValue)
		{
			_parameters[pKey] = pValue;
			return this;
		}

		public Dictionary<string, object> ToDictionary()
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> parameter in _parameters)
			{
				if (parameter.Value is EventBuilder)
				{
					result[parameter.Key] = ((EventBuilder)parameter.Value).ToDictionary();
				}
				else if (parameter.Value is ProductBuilder)
				{
					result[parameter.Key] = ((ProductBuilder)parameter.Value).ToDictionary();
				}
				else
				{
					result[parameter.Key] = parameter.Value;
				}
			}
			return result;
		}
	}

	/// <summary>
	/// The products of a transaction: a real-currency amount in minor units (99 for 0.99).
	/// </summary>
	public class ProductBuilder
	{
		private Dictionary<string, object> _realCurrency;

		public ProductBuilder AddRealCurrency(string pCurrencyType, int pCurrencyAmount)
		{
			_realCurrency = new Dictionary<string, object>
			{
				{ "realCurrencyType", pCurrencyType },
				{ "realCurrencyAmount", pCurrencyAmount }
			};
			return this;
		}

		public Dictionary<string, object> ToDictionary()
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			if (_realCurrency != null)
			{
				result["realCurrency"] = _realCurrency;
			}
			return result;
		}
	}

	/// <summary>
	/// Keeps the recorded events (user id, event name, parameters) and logs each one.
	/// </summary>
	public static class EventCollector
	{
		public class RecordedEvent
		{
			public string UserId;
			public string EventName;
			public Dictionary<string, object> Parameters;
		}

		public static readonly List<RecordedEvent> Events = new List<RecordedEvent>();

		public static void RecordEvent(string pUserId, string pEventName, Dictionary<string, object> pParameters)
		{
			Events.Add(new RecordedEvent { UserId = pUserId, EventName = pEventName, Parameters = pParameters });

			StringBuilder text = new StringBuilder("DeltaDNA event (kept, not sent): " + pEventName);
			foreach (KeyValuePair<string, object> parameter in pParameters)
			{
				text.AppendFormat(" {0}={1}", parameter.Key, parameter.Value);
			}
			Debug.Log(text.ToString());
		}
	}
}

namespace Quaravel.DeltaDNA.Messaging
{
	/// <summary>
	/// What a popup hands to its dismiss and action handlers.
	/// </summary>
	public class PopupEventArgs : EventArgs
	{
	}
}
