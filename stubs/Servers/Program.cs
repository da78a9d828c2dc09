// Starts the server stand-ins on loopback until Ctrl+C.
using System;
using System.IO;
using System.Threading;

namespace Servers
{
	public static class Program
	{
		/// <summary>
		/// The Quaravel server's port comes from the first argument, else 5080 (0: a free port); its
		/// client id and key from Resources/SoldeNoSettings.json beside the program.
		/// </summary>
		public static void Main(string[] pArguments)
		{
			int quaravelPort;
			if (!int.TryParse(pArguments.Length > 0 ? pArguments[0] : null, out quaravelPort))
			{
				quaravelPort = 5080;
			}

			QuaravelServer quaravel = QuaravelServer.FromSettingsFile(Path.Combine(AppContext.BaseDirectory, "Resources", "SoldeNoSettings.json"));
			quaravel.Log = Console.WriteLine;
			Console.WriteLine("Quaravel server on 127.0.0.1:" + quaravel.Start(quaravelPort));
			// The translation service's port: the second argument, else 5081.
			int translationPort;
			if (!int.TryParse(pArguments.Length > 1 ? pArguments[1] : null, out translationPort))
			{
				translationPort = 5081;
			}
			TranslationServer translation = new TranslationServer { Log = Console.WriteLine };
			Console.WriteLine("Translation service on 127.0.0.1:" + translation.Start(translationPort));

			ManualResetEventSlim stopped = new ManualResetEventSlim();
			Console.CancelKeyPress += (pSender, pEvent) => { pEvent.Cancel = true; stopped.Set(); };
			stopped.Wait();
			quaravel.Stop();
			translation.Stop();
		}
	}
}
