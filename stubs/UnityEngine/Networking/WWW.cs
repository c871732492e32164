// Stand-in for Unity's UnityEngine.WWW (engine not rebuilt): only the members the game calls.
// The request starts at construction on the shared HttpClient (file:// URLs are read from disk); isDone turns
// true when the answer or the failure is in, so it can be polled (the game busy-waits on it) or waited on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		private volatile bool m_Done;
		private byte[] m_Bytes = new byte[0];
		private string m_Error;

		public string url { get; private set; }

		/// <summary>GET.</summary>
		public WWW(string url) : this(url, null, null)
		{
		}

		/// <summary>POST of postData with those headers (GET when postData is null).</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			string path;
			if (Http.IsFile(url, out path))
			{
				try
				{
					m_Bytes = File.ReadAllBytes(path);
				}
				catch (Exception x)
				{
					m_Error = x.Message;
				}
				m_Done = true;
				return;
			}
			HttpRequestMessage request;
			try
			{
				request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (request.Content != null && h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
						{
							request.Content.Headers.Remove("Content-Type");
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
						else if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
						{
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
			}
			catch (Exception x)
			{
				m_Error = x.Message;
				m_Done = true;
				return;
			}
			Task.Run(() => Send(request));
		}

		private async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await Http.Client.SendAsync(request, m_Cancel.Token).ConfigureAwait(false))
				{
					m_Bytes = await response.Content.ReadAsByteArrayAsync(m_Cancel.Token).ConfigureAwait(false);
					Dictionary<string, string> h = new Dictionary<string, string>();
					h["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (var kv in response.Headers)
						h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					foreach (var kv in response.Content.Headers)
						h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					responseHeaders = h;
					if (!response.IsSuccessStatusCode)
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (OperationCanceledException)
			{
				m_Error = "Request aborted";
			}
			catch (Exception x)
			{
				m_Error = x.GetBaseException().Message;
			}
			finally
			{
				request.Dispose();
				m_Done = true;
			}
		}

		public bool isDone
		{
			get { return m_Done; }
		}

		/// <summary>Null while running and after success; the failure (or "404 Not Found"-like status) otherwise.</summary>
		public string error
		{
			get { return m_Done ? m_Error : null; }
		}

		/// <summary>The answer's body as UTF-8 text ("" while running).</summary>
		public string text
		{
			get { return m_Done ? System.Text.Encoding.UTF8.GetString(m_Bytes) : string.Empty; }
		}

		public byte[] bytes
		{
			get { return m_Done ? m_Bytes : new byte[0]; }
		}

		/// <summary>Header names upper-cased, plus "STATUS"; empty until the answer is in.</summary>
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

		/// <summary>For `yield return www;` in a coroutine: wait while not done.</summary>
		public override bool keepWaiting
		{
			get { return !m_Done; }
		}

		/// <summary>Aborts a running request (it then finishes with the error "Request aborted").</summary>
		public void Dispose()
		{
			if (!m_Done)
				m_Cancel.Cancel();
		}
	}
}
