// Stand-in for UnityEngine.Networking.UnityWebRequest and its handlers, backed by HttpClient.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		internal byte[] m_data;

		public byte[] data => m_data;

		public string text => m_data == null ? null : Encoding.UTF8.GetString(m_data);

		public void Dispose()
		{
		}
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
	}

	public class UploadHandler : IDisposable
	{
		internal byte[] m_data;

		public byte[] data => m_data;

		public string contentType { get; set; }

		public void Dispose()
		{
		}
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { m_data = data; }
	}

	public sealed class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }

		public override bool isDone
		{
			get { return webRequest.isDone; }
			internal set { }
		}
	}

	public class UnityWebRequest : IDisposable
	{
		public enum Result
		{
			InProgress = 0,
			Success = 1,
			ConnectionError = 2,
			ProtocolError = 3,
			DataProcessingError = 4
		}

		public const string kHttpVerbGET = "GET";
		public const string kHttpVerbPOST = "POST";
		public const string kHttpVerbPUT = "PUT";
		public const string kHttpVerbDELETE = "DELETE";

		private readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();
		private Task<Http.Response> m_task;

		public UnityWebRequest()
		{
		}

		public UnityWebRequest(string url) { this.url = url; }

		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url;
			this.method = method;
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public string url { get; set; }

		public string method { get; set; } = kHttpVerbGET;

		public int timeout { get; set; }

		public DownloadHandler downloadHandler { get; set; }

		public UploadHandler uploadHandler { get; set; }

		public bool isDone
		{
			get
			{
				bool done = m_task != null && m_task.IsCompleted;
				if (done && downloadHandler != null && downloadHandler.m_data == null)
				{
					downloadHandler.m_data = m_task.Result.data;
				}
				return done;
			}
		}

		public long responseCode => isDone ? m_task.Result.code : 0;

		public string error => isDone ? m_task.Result.error : null;

		public Result result => !isDone ? Result.InProgress : m_task.Result.code == 0 ? Result.ConnectionError : m_task.Result.error != null ? Result.ProtocolError : Result.Success;

		public bool isNetworkError => result == Result.ConnectionError;

		public bool isHttpError => result == Result.ProtocolError;

		public float downloadProgress => isDone ? 1f : 0f;

		public void SetRequestHeader(string name, string value) => m_headers[name] = value;

		public string GetResponseHeader(string name) => isDone && m_task.Result.headers.TryGetValue(name.ToUpperInvariant(), out string v) ? v : null;

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			Dictionary<string, string> headers = new Dictionary<string, string>(m_headers);
			string contentType = uploadHandler?.contentType;
			if (headers.TryGetValue("Content-Type", out string ct))
			{
				contentType = ct;
				headers.Remove("Content-Type");
			}
			m_task = Http.Send(method, url, uploadHandler?.data, contentType, headers, timeout);
			return new UnityWebRequestAsyncOperation { webRequest = this };
		}

		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

		public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE, new DownloadHandlerBuffer(), null);

		public static UnityWebRequest Post(string uri, string postData)
		{
			UploadHandlerRaw upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData ?? "")));
			upload.contentType = "application/x-www-form-urlencoded";
			return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
		}

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			UploadHandlerRaw upload = new UploadHandlerRaw(formData.data);
			upload.contentType = "application/x-www-form-urlencoded";
			return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
		}

		public static UnityWebRequest Put(string uri, string bodyData) => new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(bodyData ?? "")));

		public static string EscapeURL(string s) => WWW.EscapeURL(s);

		public void Dispose()
		{
		}
	}
}
