// Part of the server stand-ins: an HTTP listener on 127.0.0.1 that hands each request, one at a time,
// to the server stand-in deriving from it.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Servers
{
	public abstract class LoopbackServer
	{
		private HttpListener _listener;
		private Thread _thread;

		/// <summary>
		/// Receives the lines the server logs; silent unless set.
		/// </summary>
		public Action<string> Log = delegate { };

		/// <summary>
		/// Listens on 127.0.0.1 at the port (0: a free one) and returns the port.
		/// </summary>
		public int Start(int pPort)
		{
			if (pPort == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				pPort = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			_listener = new HttpListener();
			_listener.Prefixes.Add("http://127.0.0.1:" + pPort + "/");
			_listener.Start();
			_thread = new Thread(Serve) { IsBackground = true, Name = GetType().Name };
			_thread.Start();
			return pPort;
		}

		public void Stop()
		{
			_listener.Close();
			_thread.Join();
		}

		protected abstract void Handle(HttpListenerContext pContext);

		/// <summary>
		/// The reply to a request whose handling threw.
		/// </summary>
		protected abstract void ReplyFailure(HttpListenerContext pContext, Exception pException);

		/// <summary>
		/// Sends the reply with this status, content type and body, and closes it.
		/// </summary>
		protected static void Reply(HttpListenerContext pContext, int pStatus, byte[] pBody, string pContentType)
		{
			pContext.Response.StatusCode = pStatus;
			pContext.Response.ContentType = pContentType;
			pContext.Response.ContentLength64 = pBody.Length;
			pContext.Response.OutputStream.Write(pBody, 0, pBody.Length);
			pContext.Response.Close();
		}

		private void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = _listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}

				try
				{
					Handle(context);
				}
				catch (Exception exception)
				{
					try
					{
						ReplyFailure(context, exception);
					}
					catch (Exception)
					{
						// The connection is gone (the client left or the server stopped).
					}
				}
			}
		}
	}
}
