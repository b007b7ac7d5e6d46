// Stand-in for UnityEngine.Networking's UnityWebRequest: a real HTTP GET run in the background, yieldable.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	/// <summary>One HTTP request. When WEB_REQUEST_BASE is set (e.g. http://127.0.0.1:8765), it replaces the
	/// scheme, host and port of the address; path and query stay.</summary>
	public class UnityWebRequest
	{
		static readonly HttpClient client = new HttpClient();
		readonly string url;
		UnityWebRequestAsyncOperation operation;
		volatile bool done;

		UnityWebRequest(string url)
		{
			this.url = url;
		}

		public static UnityWebRequest Get(string uri)
		{
			var rebase = Environment.GetEnvironmentVariable("WEB_REQUEST_BASE");
			if (string.IsNullOrEmpty(rebase))
				return new UnityWebRequest(uri);
			var b = new Uri(rebase);
			return new UnityWebRequest(new UriBuilder(uri) { Scheme = b.Scheme, Host = b.Host, Port = b.Port }.Uri.ToString());
		}

		/// <summary>Chunked upload of a body; a GET has none, so it changes nothing here.</summary>
		public bool chunkedTransfer { get; set; }

		/// <summary>The server could not be reached or the transfer broke.</summary>
		public bool isNetworkError { get; private set; }

		/// <summary>The server answered with a status of 400 or above.</summary>
		public bool isHttpError { get; private set; }

		public DownloadHandler downloadHandler { get; } = new DownloadHandler();

		internal bool isDone => done;

		/// <summary>Starts the request (once) and returns an operation that is done when it ends.</summary>
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (operation != null)
				return operation;
			operation = new UnityWebRequestAsyncOperation(this);
			Task.Run(async () =>
			{
				try
				{
					using var response = await client.GetAsync(url);
					downloadHandler.text = await response.Content.ReadAsStringAsync();
					isHttpError = (int)response.StatusCode >= 400;
				}
				catch (Exception)
				{
					isNetworkError = true;
				}
				done = true;
			});
			return operation;
		}
	}

	/// <summary>Keeps the bytes received, as text.</summary>
	public class DownloadHandler
	{
		public string text { get; internal set; }
	}

	/// <summary>What SendWebRequest returns; a coroutine that yields it resumes once the request has ended.</summary>
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		readonly UnityWebRequest request;

		internal UnityWebRequestAsyncOperation(UnityWebRequest request)
		{
			this.request = request;
		}

		public override bool isDone => request.isDone;
	}
}
