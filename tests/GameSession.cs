// Test helper: the game started in the example host as the app starts, with its output captured, its saved
// data in a folder of its own and, where asked, the stand-in web server on a free loopback port. Without the
// server, WWW_REDIRECT points at a closed loopback port, so every web load fails.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameSession : IDisposable
{
	private static readonly TextWriter console = Console.Out;
	private readonly StringWriter log = new StringWriter();
	private readonly CultureInfo culture = CultureInfo.CurrentCulture;
	private HttpListener server;
	public readonly string dataPath;
	public GameHost host;

	public GameSession(string dataPath = null)
	{
		this.dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "magicball-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", this.dataPath);
		Environment.SetEnvironmentVariable("WWW_REDIRECT", "http://127.0.0.1:" + FreePort());
		Console.SetOut(log);
		foreach(FieldInfo field in typeof(DebugSettings).GetFields()) field.SetValue(null, false);
	}

	/// <summary>
	/// Weather code, temperature, wind, visibility, region and images folder, as the server takes them.
	/// </summary>
	public GameSession Serve(params string[] conditions)
	{
		int port = FreePort();
		string[] args = new string[conditions.Length + 1];
		args[0] = port.ToString();
		conditions.CopyTo(args, 1);
		server = WebServer.Start(args);
		Environment.SetEnvironmentVariable("WWW_REDIRECT", "http://127.0.0.1:" + port);
		return this;
	}

	/// <summary>
	/// A fresh start of the app: new game and plug-in state, the scene built, run until the menu is up.
	/// </summary>
	public GameSession Start()
	{
		foreach(Type type in typeof(DataModule).Assembly.GetTypes()) {
			FieldInfo instance = type.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic);
			if(instance != null) instance.SetValue(null, null);
		}
		foreach(Type type in typeof(EtceteraAndroidManager).Assembly.GetTypes())
			foreach(FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
				if(typeof(Delegate).IsAssignableFrom(field.FieldType)) field.SetValue(null, null);

		host = GameHost.Build();
		host.Start();
		Do("wait 3.2");
		return this;
	}

	public void Do(params string[] commands)
	{
		foreach(string command in commands) host.Command(command);
	}

	public string Log { get { return log.ToString(); } }

	public T Screen<T>() where T : MonoBehaviour
	{
		return host.Screen<T>();
	}

	/// <summary>
	/// Leaves on only the named feeds: date, time, microphone, location, weather.
	/// </summary>
	public void Feeds(params string[] on)
	{
		SettingsScreenManager settings = SettingsScreenManager.Instance;
		settings.dateSettingOn = Array.IndexOf(on, "date") >= 0;
		settings.timeSettingOn = Array.IndexOf(on, "time") >= 0;
		settings.microphoneSettingOn = Array.IndexOf(on, "microphone") >= 0;
		settings.locationSettingOn = Array.IndexOf(on, "location") >= 0;
		settings.weatherSettingOn = Array.IndexOf(on, "weather") >= 0;
	}

	/// <summary>
	/// A shake and the whole feed, up to the artwork revealed with its controls shown.
	/// </summary>
	public void Divine()
	{
		Do("shake", "wait 40");
	}

	/// <summary>
	/// A second of a 440 Hz tone at this amplitude, as a 16-bit PCM WAV file for the microphone.
	/// </summary>
	public string Tone(float amplitude)
	{
		Directory.CreateDirectory(dataPath);
		string path = Path.Combine(dataPath, "tone" + amplitude + ".wav");
		using(BinaryWriter w = new BinaryWriter(File.Create(path))) {
			w.Write("RIFF".ToCharArray()); w.Write(36 + 88200); w.Write("WAVEfmt ".ToCharArray());
			w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(44100); w.Write(88200); w.Write((short)2); w.Write((short)16);
			w.Write("data".ToCharArray()); w.Write(88200);
			for(int i = 0; i < 44100; i++) w.Write((short)(amplitude * 32767 * Math.Sin(2 * Math.PI * 440 * i / 44100)));
		}
		return path;
	}

	private static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	public void Dispose()
	{
		Console.SetOut(console);
		CultureInfo.CurrentCulture = culture;
		if(server != null) server.Close();
		if(Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}
}
