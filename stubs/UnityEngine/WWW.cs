// Stand-in for UnityEngine.WWW, WWWForm and UnityEngine.Networking.UnityWebRequest, backed by HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	internal static class Http
	{
		internal static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

		internal class Response
		{
			public byte[] data = new byte[0];
			public long code;
			public string error;
			public Dictionary<string, string> headers = new Dictionary<string, string>();
		}

		internal static Task<Response> Send(string method, string url, byte[] body, string contentType, Dictionary<string, string> headers, int timeoutSeconds)
		{
			Task<Response> task = SendAsync(method, url, body, contentType, headers, timeoutSeconds);
			EngineHost.AddPendingWeb(task);
			return task;
		}

		private static async Task<Response> SendAsync(string method, string url, byte[] body, string contentType, Dictionary<string, string> headers, int timeoutSeconds)
		{
			Response response = new Response();
			try
			{
				using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url))
				using (System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds > 0 ? timeoutSeconds : 20)))
				{
					if (body != null)
					{
						request.Content = new ByteArrayContent(body);
						if (contentType != null)
						{
							request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
						}
					}
					if (headers != null)
					{
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
							{
								request.Content.Headers.Remove(h.Key);
								request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
							}
						}
					}
					using (HttpResponseMessage message = await s_client.SendAsync(request, cts.Token).ConfigureAwait(false))
					{
						response.code = (long)message.StatusCode;
						response.data = await message.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						foreach (KeyValuePair<string, IEnumerable<string>> h in message.Headers)
						{
							response.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						}
						foreach (KeyValuePair<string, IEnumerable<string>> h in message.Content.Headers)
						{
							response.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						}
						if (!message.IsSuccessStatusCode)
						{
							response.error = "HTTP/1.1 " + response.code + " " + message.ReasonPhrase;
						}
					}
				}
			}
			catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException || e is UriFormatException)
			{
				response.error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
			}
			return response;
		}
	}

	public class WWWForm
	{
		private readonly List<string> m_fields = new List<string>();

		public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

		public void AddField(string fieldName, string value) => m_fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? ""));

		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

		public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", m_fields));
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		private readonly Task<Http.Response> m_task;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			string contentType = postData == null ? null : "application/x-www-form-urlencoded";
			if (headers != null && headers.TryGetValue("Content-Type", out string ct))
			{
				contentType = ct;
				headers = new Dictionary<string, string>(headers);
				headers.Remove("Content-Type");
			}
			m_task = Http.Send(postData == null ? "GET" : "POST", url, postData, contentType, headers, 0);
		}

		public string url { get; }

		public bool isDone => m_task.IsCompleted;

		public override bool keepWaiting => !isDone;

		public float progress => isDone ? 1f : 0f;

		public byte[] bytes => isDone ? m_task.Result.data : new byte[0];

		public string text => isDone ? Encoding.UTF8.GetString(m_task.Result.data) : "";

		public string error => isDone ? m_task.Result.error : null;

		public Dictionary<string, string> responseHeaders => isDone ? m_task.Result.headers : new Dictionary<string, string>();

		public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");

		public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s.Replace("+", " "));

		public void Dispose()
		{
		}
	}
}
