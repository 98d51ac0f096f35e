// Stand-in for the Unity engine's device side: screen, input (keys, acceleration, orientation, location),
// application, resources, textures, the WWW loader, the microphone. The host sets what a device would report.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		LinuxPlayer,
		Android
	}

	public enum KeyCode
	{
		None,
		Escape
	}

	public enum DeviceOrientation
	{
		Unknown,
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight
	}

	public enum TextureFormat
	{
		RGB24
	}

	public enum LocationServiceStatus
	{
		Stopped,
		Initializing,
		Running
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 960;
	}

	public static class Input
	{
		private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static Vector3 acceleration;
		public static DeviceOrientation deviceOrientation;
		public static LocationService location = new LocationService();

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		/// <summary>
		/// The host presses a key; it reads as down for the next frame.
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			keysDown.Add(key);
		}

		internal static void EndFrame()
		{
			keysDown.Clear();
		}

		internal static void Reset()
		{
			keysDown.Clear();
			acceleration = Vector3.zero;
			deviceOrientation = DeviceOrientation.Unknown;
			location = new LocationService();
		}
	}

	public struct LocationInfo
	{
		public float latitude;
		public float longitude;
		public float horizontalAccuracy;
		public double timestamp;
	}

	/// <summary>
	/// Runs once the game has started it and the host has given it a fix.
	/// </summary>
	public class LocationService
	{
		private bool started;
		private bool haveFix;

		public LocationInfo lastData { get; private set; }

		public LocationServiceStatus status {
			get { return !started ? LocationServiceStatus.Stopped : haveFix ? LocationServiceStatus.Running : LocationServiceStatus.Initializing; }
		}

		public void Start()
		{
			started = true;
		}

		public void SetFix(float latitude, float longitude, float horizontalAccuracy)
		{
			haveFix = true;
			lastData = new LocationInfo { latitude = latitude, longitude = longitude, horizontalAccuracy = horizontalAccuracy, timestamp = Runtime.time };
		}
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if(string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".magicball");
				return path;
			}
		}

		public static void OpenURL(string url)
		{
			Debug.Log("#APPLICATION: OpenURL " + url);
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes;
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
	}

	/// <summary>
	/// Loads from the game's Resources folder beside the program, by path without extension.
	/// </summary>
	public static class Resources
	{
		public static Object Load(string path, Type systemTypeInstance)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			if(!Directory.Exists(folder)) return null;
			foreach(string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
				return new TextAsset { bytes = File.ReadAllBytes(file) };
			return null;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Takes the size from a PNG's header; false for anything else.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if(data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	/// <summary>
	/// Loads at once: file:// from disk, http and https through WWW_REDIRECT (scheme and host replaced, path and
	/// query kept), so that no request leaves the machine. A failed load sets error and leaves no bytes.
	/// </summary>
	public class WWW : IDisposable
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			bytes = new byte[0];
			try {
				if(url.StartsWith("file://")) {
					bytes = File.ReadAllBytes(url.Substring("file://".Length));
					return;
				}
				string redirect = Environment.GetEnvironmentVariable("WWW_REDIRECT");
				string target = string.IsNullOrEmpty(redirect) ? url : redirect.TrimEnd('/') + new Uri(url).PathAndQuery;
				HttpResponseMessage response = client.GetAsync(target).Result;
				if(!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				else bytes = response.Content.ReadAsByteArrayAsync().Result;
			}
			catch(Exception e) {
				error = e.GetBaseException().Message;
			}
		}

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture {
			get {
				Texture2D tex = new Texture2D(8, 8, TextureFormat.RGB24, false);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		public void Dispose()
		{
		}
	}

	public class AudioClip : Object
	{
		internal float[] samples;

		public bool GetData(float[] data, int offsetSamples)
		{
			for(int i = 0; i < data.Length; i++) data[i] = samples.Length == 0 ? 0 : samples[(offsetSamples + i) % samples.Length];
			return true;
		}
	}

	/// <summary>
	/// Records the 16-bit PCM WAV file that the host names (its first channel, looping), else silence.
	/// </summary>
	public static class Microphone
	{
		public static string wavFile;

		private static AudioClip recording;
		private static float startTime;
		private static int frequency;
		private static int lengthSamples;

		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
		{
			recording = new AudioClip { samples = ReadWav(wavFile) };
			startTime = Runtime.time;
			Microphone.frequency = frequency;
			lengthSamples = lengthSec * frequency;
			return recording;
		}

		public static void End(string deviceName)
		{
			recording = null;
		}

		public static bool IsRecording(string deviceName)
		{
			return recording != null;
		}

		public static int GetPosition(string deviceName)
		{
			if(recording == null) return 0;
			return (int)((Runtime.time - startTime) * frequency) % lengthSamples;
		}

		private static float[] ReadWav(string path)
		{
			if(string.IsNullOrEmpty(path) || !File.Exists(path)) return new float[0];
			byte[] wav = File.ReadAllBytes(path);
			int channels = 1;
			for(int at = 12; at + 8 <= wav.Length; ) {
				string id = Encoding.ASCII.GetString(wav, at, 4);
				int size = BitConverter.ToInt32(wav, at + 4);
				if(id == "fmt ") channels = BitConverter.ToInt16(wav, at + 10);
				if(id == "data") {
					int count = Math.Min(size, wav.Length - at - 8) / (2 * channels);
					float[] samples = new float[count];
					for(int i = 0; i < count; i++) samples[i] = BitConverter.ToInt16(wav, at + 8 + i * 2 * channels) / 32768f;
					return samples;
				}
				at += 8 + size + (size & 1);
			}
			return new float[0];
		}
	}
}
