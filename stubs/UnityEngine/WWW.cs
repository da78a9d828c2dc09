// Stands in for the Unity engine: WWW and WWWForm over real HTTP. Only hosts named in EngineHost.Hosts are
// contacted (https://name/path goes to http://<mapped address>/path); a request finishes at the start of the
// frame after it was made, so runs repeat.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient _client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(60) };
		static readonly List<WWW> _pending = new List<WWW>();

		readonly string _url;
		readonly Task _task;
		readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		bool _done;
		string _error;
		string _resultError;
		byte[] _bytes = new byte[0];
		byte[] _resultBytes = new byte[0];
		Dictionary<string, string> _headers = new Dictionary<string, string>();
		Dictionary<string, string> _resultHeaders = new Dictionary<string, string>();

		public WWW(string url) : this(url, null, (Dictionary<string, string>)null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.HeaderDictionary())
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			_url = url;
			_task = Send(url, postData, headers == null ? null : new Dictionary<string, string>(headers));
			_pending.Add(this);
		}

		public string url { get { return _url; } }
		/// <summary>
		/// Outside a frame this waits on the request for up to 70 seconds and then reports true,
		/// while Unity's isDone never blocks. Inside a frame it stays false until CompletePending
		/// publishes the result.
		/// </summary>
		public bool isDone { get { return Publish(!Engine.InFrame); } }
		public string error { get { return isDone ? _error : null; } }
		public byte[] bytes { get { return isDone ? _bytes : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Dictionary<string, string> responseHeaders { get { return isDone ? _headers : new Dictionary<string, string>(); } }
		/// <summary>
		/// Both progress values jump from 0 to 1 at completion, unlike Unity, which reports partial
		/// progress while a transfer runs.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public float uploadProgress { get { return isDone ? 1f : 0f; } }

		public void LoadImageIntoTexture(Texture2D tex)
		{
			tex.LoadImage(bytes);
		}

		public void Dispose()
		{
			_cancel.Cancel();
			_pending.Remove(this);
		}

		async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Uri target;
			try
			{
				target = Map(url);
			}
			catch (Exception e)
			{
				_resultError = e.Message;
				return;
			}
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
				if (postData != null)
					request.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (h.Value == null)
							continue;
						if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
						{
							request.Content.Headers.Remove(h.Key);
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
				using (HttpResponseMessage response = await _client.SendAsync(request, _cancel.Token).ConfigureAwait(false))
				{
					_resultBytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					Dictionary<string, string> result = new Dictionary<string, string>();
					result["STATUS"] = string.Format("HTTP/{0} {1} {2}", response.Version, (int)response.StatusCode, response.ReasonPhrase);
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
						result[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
						result[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					_resultHeaders = result;
					if (!response.IsSuccessStatusCode)
						_resultError = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				_resultError = e is TaskCanceledException ? "Request timeout" : "Failed to connect to " + target.Authority + ": " + (e.InnerException ?? e).Message;
			}
		}

		// Only mapped hosts are reached; anything else fails as an unknown host does.
		static Uri Map(string url)
		{
			Uri uri = new Uri(url);
			string address;
			if (!EngineHost.Hosts.TryGetValue(uri.Host, out address))
				throw new Exception("Could not resolve host: " + uri.Host);
			return new Uri("http://" + address + uri.PathAndQuery);
		}

		bool Publish(bool waitForResult)
		{
			if (_done)
				return true;
			if (!waitForResult || !_pending.Contains(this))
				return false;
			if (!_task.Wait(TimeSpan.FromSeconds(70)))
				_resultError = "Request timeout";
			_pending.Remove(this);
			_error = _resultError;
			_bytes = _resultBytes ?? new byte[0];
			_headers = _resultHeaders;
			_done = true;
			return true;
		}

		internal static void CompletePending()
		{
			foreach (WWW w in _pending.ToArray())
				w.Publish(true);
		}

		internal static void Reset()
		{
			foreach (WWW w in _pending.ToArray())
				w.Dispose();
		}
	}

	public sealed class WWWForm
	{
		readonly List<string[]> _files = new List<string[]>();
		readonly List<byte[]> _fileData = new List<byte[]>();
		readonly string _boundary = "----StandInFormBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			_files.Add(new[] { fieldName, fileName ?? "file.dat", mimeType ?? "application/octet-stream" });
			_fileData.Add(contents ?? new byte[0]);
		}

		public Hashtable headers
		{
			get
			{
				Hashtable h = new Hashtable();
				h["Content-Type"] = "multipart/form-data; boundary=\"" + _boundary + "\"";
				return h;
			}
		}

		internal Dictionary<string, string> HeaderDictionary()
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			foreach (DictionaryEntry e in headers)
				d[(string)e.Key] = (string)e.Value;
			return d;
		}

		public byte[] data
		{
			get
			{
				MemoryStream s = new MemoryStream();
				for (int i = 0; i < _files.Count; i++)
					Part(s, "Content-Disposition: form-data; name=\"" + _files[i][0] + "\"; filename=\"" + _files[i][1] + "\"\r\nContent-Type: " + _files[i][2], _fileData[i]);
				byte[] end = Encoding.UTF8.GetBytes("--" + _boundary + "--\r\n");
				s.Write(end, 0, end.Length);
				return s.ToArray();
			}
		}

		void Part(MemoryStream s, string partHeaders, byte[] body)
		{
			byte[] head = Encoding.UTF8.GetBytes("--" + _boundary + "\r\n" + partHeaders + "\r\n\r\n");
			s.Write(head, 0, head.Length);
			s.Write(body, 0, body.Length);
			s.WriteByte((byte)'\r');
			s.WriteByte((byte)'\n');
		}
	}
}
