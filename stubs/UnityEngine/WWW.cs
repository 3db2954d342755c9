// Stand-in for UnityEngine.WWW: a real HTTP GET (HttpClient) or a file:// read, run in the
// background; a coroutine that yields it resumes once it is done.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		volatile float loaded;
		string failure;
		byte[] data;
		AssetBundle bundle;

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			Task.Run(() => Fetch());
		}

		async Task Fetch()
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = url.Substring(7);
					if (Path.DirectorySeparatorChar == '/') path = "/" + path.TrimStart('/');
					else path = path.TrimStart('/');
					data = File.ReadAllBytes(path);
					return;
				}
				using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
				{
					long? length = response.Content.Headers.ContentLength;
					using (Stream s = await response.Content.ReadAsStreamAsync(cancel.Token))
					using (MemoryStream ms = new MemoryStream())
					{
						byte[] buf = new byte[81920];
						int n;
						while ((n = await s.ReadAsync(buf, 0, buf.Length, cancel.Token)) > 0)
						{
							ms.Write(buf, 0, n);
							if (length > 0) loaded = Math.Min(1f, (float)ms.Length / length.Value);
						}
						data = ms.ToArray();
					}
					if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				failure = e is OperationCanceledException ? "Aborted" : e.Message;
			}
			finally
			{
				done = true;
			}
		}

		public bool isDone { get { return done; } }

		public float progress { get { return done ? 1f : loaded; } }

		/// <summary>Null while running and after a success.</summary>
		public string error { get { return done ? failure : null; } }

		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }

		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		/// <summary>The downloaded bundle (placeholder contents, see AssetBundle); null on error.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!done || failure != null) return null;
				// The bundle is made from the URL string alone and the downloaded bytes are
				// ignored. Unity, by contrast, builds the bundle from the data the request
				// fetched.
				if (bundle == null) bundle = AssetBundle.CreateFromFile(url);
				return bundle;
			}
		}

		/// <summary>A blank texture (images are not decoded).</summary>
		public Texture2D texture
		{
			get
			{
				Texture2D t = (Texture2D)Serialization.Blank(typeof(Texture2D));
				t.name = Path.GetFileNameWithoutExtension(url);
				return t;
			}
		}

		public void Dispose() { cancel.Cancel(); }
	}
}
