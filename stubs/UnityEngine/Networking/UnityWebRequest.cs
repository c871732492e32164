// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest, DownloadHandler and UnityWebRequestAsyncOperation
// (engine not rebuilt): only the members the game calls. SendWebRequest starts a real HTTP request on the shared
// HttpClient; the returned operation's isDone turns true when the answer or the failure is in.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] m_Data = new byte[0];

		public string text
		{
			get { return System.Text.Encoding.UTF8.GetString(m_Data); }
		}

		public byte[] data
		{
			get { return m_Data; }
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }

		/// <summary>True as soon as the request has its answer or its failure (readable from any thread).</summary>
		public override bool isDone
		{
			get { return m_IsDone || (webRequest != null && webRequest.isDone); }
		}

		public override float progress
		{
			get { return isDone ? 1f : 0f; }
		}

		internal void Complete()
		{
			SetDone();
		}
	}

	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET";

		private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		private volatile bool m_Done;
		private UnityWebRequestAsyncOperation m_Operation;

		public string url { get; set; }
		public string method { get; set; }
		/// <summary>Seconds; 0 = no timeout.</summary>
		public int timeout { get; set; }
		public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
		/// <summary>The HTTP status; 0 until an answer is in (and after a network failure).</summary>
		public long responseCode { get; private set; }
		/// <summary>Null while running and after success; otherwise the network failure or "HTTP/1.1 404 Not Found".</summary>
		public string error { get; private set; }

		public bool isDone
		{
			get { return m_Done; }
		}

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, kHttpVerbGET);
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (m_Operation != null)
				return m_Operation;
			m_Operation = new UnityWebRequestAsyncOperation();
			m_Operation.webRequest = this;
			// The operation's completed event is raised on the main loop, in the frame that sees the answer.
			Action<float> poll = null;
			poll = dt =>
			{
				if (!m_Done)
					return;
				EngineHook.Updated -= poll;
				m_Operation.Complete();
			};
			EngineHook.Updated += poll;
			Task.Run(Send);
			return m_Operation;
		}

		private async Task Send()
		{
			CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(m_Cancel.Token);
			if (timeout > 0)
				cts.CancelAfter(TimeSpan.FromSeconds(timeout));
			try
			{
				using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url))
				using (HttpResponseMessage response = await Http.Client.SendAsync(request, cts.Token).ConfigureAwait(false))
				{
					responseCode = (long)response.StatusCode;
					byte[] data = await response.Content.ReadAsByteArrayAsync(cts.Token).ConfigureAwait(false);
					if (downloadHandler != null)
						downloadHandler.m_Data = data;
					if ((int)response.StatusCode >= 400)
						error = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (OperationCanceledException)
			{
				error = m_Cancel.IsCancellationRequested ? "Request aborted" : "Request timeout";
			}
			catch (Exception x)
			{
				error = x.GetBaseException().Message;
			}
			finally
			{
				cts.Dispose();
				m_Done = true;
			}
		}

		/// <summary>Aborts a running request (it then finishes with the error "Request aborted").</summary>
		public void Dispose()
		{
			if (!m_Done)
				m_Cancel.Cancel();
		}
	}
}
