// Stands in for the Unity engine: WWW, which really fetches http:// (HttpClient, in the background) and file:// URLs.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		static readonly System.Collections.Generic.List<Task> inFlight = new System.Collections.Generic.List<Task>();
		readonly Task<byte[]> fetch;

		public WWW(string url)
		{
			fetch = Task.Run(() => Fetch(url));
			lock (inFlight)
			{
				inFlight.Add(fetch);
			}
		}

		/// <summary>A frame with downloads in flight lasts up to one real frame time, giving them time to land.</summary>
		internal static void WaitFrame()
		{
			Task[] pending;
			lock (inFlight)
			{
				inFlight.RemoveAll(t => t.IsCompleted);
				pending = inFlight.ToArray();
			}
			if (pending.Length > 0)
			{
				Task.WaitAny(pending, TimeSpan.FromSeconds(EngineHost.FrameTime));
			}
		}

		static async Task<byte[]> Fetch(string url)
		{
			Uri uri = new Uri(url);
			if (uri.IsFile)
			{
				return File.ReadAllBytes(uri.LocalPath);
			}
			using (HttpResponseMessage response = await client.GetAsync(uri))
			{
				if (!response.IsSuccessStatusCode)
				{
					throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
				}
				return await response.Content.ReadAsByteArrayAsync();
			}
		}

		public bool isDone { get { return fetch.IsCompleted; } }

		public float progress { get { return isDone ? 1f : 0f; } }

		/// <summary>Null while loading or when it worked; the failure message otherwise.</summary>
		public string error
		{
			get { return !fetch.IsCompleted || fetch.Status == TaskStatus.RanToCompletion ? null : fetch.Exception?.GetBaseException().Message ?? "Cancelled"; }
		}

		public string text
		{
			get { return fetch.Status == TaskStatus.RanToCompletion ? System.Text.Encoding.UTF8.GetString(fetch.Result) : ""; }
		}

		public void Dispose()
		{
		}
	}
}
