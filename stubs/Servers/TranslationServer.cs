// Stands in for the GetLocalization translation service that the framework's GetLocalization class
// (003_EVDAFEN) talks to: it keeps master files per project, each one text in its language, and
// serves them. HTTP on loopback; every request must carry Basic credentials (any user and
// password); the files live in memory while the server runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace Servers
{
	/// <summary>
	/// The service's endpoints (paths below the host):
	/// {project}/api/create-master/{format}/{language}/ (POST, a form with the file as part "file",
	/// named by its file name): a new master file, kept as the file's text in that language;
	/// {project}/api/update-master/ (POST, the same form): new content for an existing master file;
	/// {project}/api/translations/file/{file}/{language}/ (GET): the file's text, found only in
	/// the master's language.
	/// </summary>
	public class TranslationServer : LoopbackServer
	{
		private class MasterFile
		{
			public string Language;
			public string Text;
		}

		/// <summary>
		/// Master files by "{project}/{file name}".
		/// </summary>
		private readonly Dictionary<string, MasterFile> _files = new Dictionary<string, MasterFile>();

		protected override void ReplyFailure(HttpListenerContext pContext, Exception pException)
		{
			Reply(pContext, 500, "server error: " + pException.Message);
		}

		protected override void Handle(HttpListenerContext pContext)
		{
			HttpListenerRequest request = pContext.Request;
			string[] parts = request.Url.AbsolutePath.Trim('/').Split('/');
			bool isPost = request.HttpMethod == "POST";

			if (!HasBasicCredentials(request.Headers["Authorization"]))
			{
				pContext.Response.AddHeader("WWW-Authenticate", "Basic realm=\"translations\"");
				Reply(pContext, 401, "credentials needed");
				return;
			}

			if (parts.Length == 6 && parts[1] == "api" && parts[2] == "translations" && parts[3] == "file" && !isPost)
			{
				GetFile(pContext, parts[0] + "/" + parts[4], parts[5]);
			}
			else if (parts.Length == 5 && parts[1] == "api" && parts[2] == "create-master" && isPost)
			{
				StoreMaster(pContext, parts[0], parts[4], true);
			}
			else if (parts.Length == 3 && parts[1] == "api" && parts[2] == "update-master" && isPost)
			{
				StoreMaster(pContext, parts[0], null, false);
			}
			else
			{
				Reply(pContext, 404, "no such endpoint: " + request.Url.AbsolutePath);
			}
		}

		private static bool HasBasicCredentials(string pAuthorization)
		{
			if (pAuthorization == null || !pAuthorization.StartsWith("Basic "))
			{
				return false;
			}
			try
			{
				string[] credentials = Encoding.ASCII.GetString(Convert.FromBase64String(pAuthorization.Substring(6).Trim())).Split(new[] { ':' }, 2);
				return credentials.Length == 2 && credentials[0].Length > 0 && credentials[1].Length > 0;
			}
			catch (FormatException)
			{
				return false;
			}
		}

		private void GetFile(HttpListenerContext pContext, string pKey, string pLanguage)
		{
			MasterFile file;
			if (!_files.TryGetValue(pKey, out file) || file.Language != pLanguage)
			{
				Reply(pContext, 404, "no file " + pKey + " in " + pLanguage);
				return;
			}
			Log("GET " + pKey + " (" + pLanguage + ")");
			Reply(pContext, 200, file.Text);
		}

		/// <summary>
		/// Creates (pCreate) or updates the master file sent as the form's part "file"; a new master
		/// file's text is in pLanguage, an update keeps the master's language.
		/// </summary>
		private void StoreMaster(HttpListenerContext pContext, string pProject, string pLanguage, bool pCreate)
		{
			string fileName;
			string content;
			if (!ReadFilePart(pContext.Request, out fileName, out content))
			{
				Reply(pContext, 400, "the form has no part \"file\" with a file name");
				return;
			}
			string key = pProject + "/" + fileName;
			MasterFile file;
			bool exists = _files.TryGetValue(key, out file);
			if (pCreate == exists)
			{
				Reply(pContext, pCreate ? 409 : 404, pCreate ? "master file " + key + " exists already" : "no master file " + key);
				return;
			}
			if (pCreate)
			{
				file = new MasterFile { Language = pLanguage };
				_files[key] = file;
			}
			file.Text = content;
			Log((pCreate ? "created " : "updated ") + key + " (" + file.Language + ", " + content.Length + " characters)");
			Reply(pContext, 200, new JsonObject { ["success"] = true, ["file"] = fileName, ["language"] = file.Language }.ToJsonString());
		}

		/// <summary>
		/// The part named "file" of a multipart/form-data body: its file name and its text (UTF-8).
		/// </summary>
		private static bool ReadFilePart(HttpListenerRequest pRequest, out string pFileName, out string pContent)
		{
			pFileName = null;
			pContent = null;
			string contentType = pRequest.ContentType ?? string.Empty;
			int boundaryAt = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
			if (boundaryAt < 0)
			{
				return false;
			}
			string boundary = "--" + contentType.Substring(boundaryAt + 9).Split(';')[0].Trim().Trim('"');
			byte[] body;
			using (MemoryStream stream = new MemoryStream())
			{
				pRequest.InputStream.CopyTo(stream);
				body = stream.ToArray();
			}
			// Latin-1 maps each byte to one character, so the part's bytes are taken back unchanged.
			string text = Encoding.Latin1.GetString(body);
			foreach (string part in text.Split(new[] { boundary }, StringSplitOptions.None))
			{
				int headersEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
				if (headersEnd < 0)
				{
					continue;
				}
				string headers = part.Substring(0, headersEnd);
				string fileName = HeaderParameter(headers, "filename");
				if (HeaderParameter(headers, "name") == "file" && !string.IsNullOrEmpty(fileName))
				{
					string data = part.Substring(headersEnd + 4);
					if (data.EndsWith("\r\n", StringComparison.Ordinal))
					{
						data = data.Substring(0, data.Length - 2);
					}
					pFileName = fileName;
					pContent = Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(data));
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The value of a quoted parameter (name="...") in a part's Content-Disposition header.
		/// </summary>
		private static string HeaderParameter(string pHeaders, string pName)
		{
			string marker = " " + pName + "=\"";
			int start = pHeaders.IndexOf(marker, StringComparison.Ordinal);
			if (start < 0)
			{
				return null;
			}
			start += marker.Length;
			int end = pHeaders.IndexOf('"', start);
			return end < 0 ? null : pHeaders.Substring(start, end - start);
		}

		private static void Reply(HttpListenerContext pContext, int pStatus, string pText)
		{
			Reply(pContext, pStatus, Encoding.UTF8.GetBytes(pText), pText.StartsWith("{") ? "application/json" : "text/plain; charset=utf-8");
		}
	}
}
