// Stands in for the Facebook SDK for Unity's result types (IResult, IGraphResult, ILoginResult).
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface IGraphResult : IResult
	{
	}

	/// <summary>
	/// The SDK's ILoginResult also gives an AccessToken; this stub has none, so the logged-in
	/// user's id can be read only as user_id from RawResult or ResultDictionary.
	/// </summary>
	public interface ILoginResult : IResult
	{
	}

	internal class Result : IGraphResult, ILoginResult
	{
		public string Error { get; private set; }
		public bool Cancelled { get; private set; }
		public string RawResult { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }

		public Result(string raw, string error, bool cancelled)
		{
			RawResult = raw;
			Error = error;
			Cancelled = cancelled;
			if (raw != null)
			{
				using (JsonDocument doc = JsonDocument.Parse(raw))
				{
					ResultDictionary = Convert(doc.RootElement) as IDictionary<string, object>;
				}
			}
		}

		private static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						dict[p.Name] = Convert(p.Value);
					}
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
					{
						list.Add(Convert(item));
					}
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
