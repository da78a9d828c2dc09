/*
 * Popup contract: prepare from a configuration dictionary, close, and receive dismiss or action
 * events.
 */
using System.Collections.Generic;

namespace Quaravel.DeltaDNA.Messaging
{
	interface IPopup
	{
		void Prepare(Dictionary<string, object> configuration);
		void Close();
		void OnDismiss(PopupEventArgs eventArgs);
		void OnAction(PopupEventArgs eventArgs);
	}
}
