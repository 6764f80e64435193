// Plain stand-in of the Unity engine: application, time, input, player prefs, resources,
// downloads, textures and the small value types. Simple maths only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum KeyCode { Escape }
	public enum DeviceOrientation { Unknown, Portrait, LandscapeLeft, LandscapeRight }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum TextureFormat { ATC_RGB4 }

	public static class Application
	{
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int loadedLevel { get { return Engine.LoadedLevel; } }
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static void LoadLevel(int index) { Engine.RequestLoad(index); }

		public static void OpenURL(string url)
		{
			Engine.OpenedUrls.Add(url);
			Engine.Output("OpenURL: " + url);
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
			Engine.Output("Application.Quit");
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Input
	{
		public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.Portrait;
		public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Output(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// This writes the same line as Log, with nothing marking it as an error, unlike Unity,
		/// which logs it as an error.
		/// </summary>
		public static void LogError(object message) { Log(message); }
	}

	public static class Random
	{
		internal static System.Random random = new System.Random();
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
	}

	public static class Mathf
	{
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
	}

	public class TextAsset : Object
	{
		public string text;
		public override string ToString() { return text; }
	}

	// Reads text files from the Resources folder beside the game assembly.
	public static class Resources
	{
		public static Object Load(string path, Type type)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			// Unity's Resources.Load also returns other asset types and reads text assets from
			// other extensions such as .json or .bytes; here anything that is not a .txt file
			// loaded as a TextAsset gives null.
			if (type != typeof(TextAsset) || !File.Exists(file)) return null;
			return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}
	}

	// Downloads file:// URLs at once and http(s) URLs in the background.
	public class WWW : IDisposable
	{
		readonly Task<byte[]> download;
		public WWW(string url)
		{
			if (url.StartsWith("file://"))
			{
				try { download = Task.FromResult(File.ReadAllBytes(new Uri(url).LocalPath)); }
				catch (Exception e) { download = Task.FromException<byte[]>(e); }
			}
			else if (url.StartsWith("http://") || url.StartsWith("https://"))
				download = new HttpClient().GetByteArrayAsync(url);
			else download = Task.FromException<byte[]>(new ArgumentException("malformed URL: '" + url + "'"));
		}

		public bool isDone { get { return download.IsCompleted; } }
		public string error { get { return download.IsFaulted ? download.Exception.InnerException.Message : null; } }
		public byte[] bytes { get { return error == null ? download.Result : new byte[0]; } }

		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(1, 1);
				return t.LoadImage(bytes) ? t : null;
			}
		}

		public void Dispose() { }
	}

	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// The format and mipmap arguments are ignored here, while Unity creates the texture with
		/// them.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		// Takes the size from a PNG header.
		public bool LoadImage(byte[] data)
		{
			// Only the width and height are read and no pixels are kept; JPEG data, which Unity's
			// LoadImage also accepts, returns false here.
			if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, name = texture.name };
		}
	}

	public class Material : Object { }
	public class AudioClip : Object { }
	public class RuntimeAnimatorController : Object { }

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		/// <summary>
		/// Each component is compared exactly, unlike Unity, whose == on vectors also counts nearly
		/// equal vectors as equal.
		/// </summary>
		public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override bool Equals(object o) { return o is Vector2 v && v == this; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2; }
		public override string ToString() { return "(" + x.ToString("0.00") + ", " + y.ToString("0.00") + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3(0, 0, 0);
		public static readonly Vector3 one = new Vector3(1, 1, 1);
		public Vector3(float x, float y) : this(x, y, 0) { }
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		/// <summary>
		/// This is an exact comparison as well, where Unity's == allows a small tolerance.
		/// </summary>
		public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && v == this; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			return a + (b - a) * t;
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float length = (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
			return length <= maxDistanceDelta || length == 0 ? target : current + d * (maxDistanceDelta / length);
		}
		public override string ToString() { return "(" + x.ToString("0.00") + ", " + y.ToString("0.00") + ", " + z.ToString("0.00") + ")"; }
	}
}
