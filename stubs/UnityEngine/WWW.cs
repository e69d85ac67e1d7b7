// Stand-in for UnityEngine.WWW, backed by HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		/// <summary>
		/// Every request here gives up after 20 seconds and reports "Request timeout"; Unity's WWW
		/// sets no timeout of its own.
		/// </summary>
		private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

		private readonly Task<(byte[] data, string error)> m_task;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			m_task = Send(url, postData, headers);
			EngineHost.AddPendingWeb(m_task);
		}

		private static async Task<(byte[], string)> Send(string url, byte[] postData, Dictionary<string, string> headers)
		{
			// As on a device with no connection: the request fails at once and never leaves.
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				return (new byte[0], "Cannot connect to destination host");
			}
			try
			{
				using (HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
				{
					if (postData != null)
					{
						request.Content = new ByteArrayContent(postData);
						request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					}
					foreach (KeyValuePair<string, string> h in headers ?? new Dictionary<string, string>())
					{
						if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
						{
							request.Content.Headers.Remove(h.Key);
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
					using (HttpResponseMessage response = await s_client.SendAsync(request).ConfigureAwait(false))
					{
						byte[] data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						return (data, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
					}
				}
			}
			catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException || e is UriFormatException)
			{
				return (new byte[0], e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host");
			}
		}

		private readonly string url;

		public bool isDone => m_task.IsCompleted;

		public override bool keepWaiting => !isDone;

		public string text => isDone ? Encoding.UTF8.GetString(m_task.Result.data) : "";

		public string error => isDone ? m_task.Result.error : null;

		// Nothing is drawn, so a downloaded image is a blank texture.
		public Texture2D texture => new Texture2D(8, 8, TextureFormat.RGB24, false) { name = url };

		public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
	}
}
