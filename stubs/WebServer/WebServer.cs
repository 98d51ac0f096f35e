// Stand-in for the servers that the game's network calls reach: the weather service and the gallery's image
// host. It listens on 127.0.0.1; /free/v1/weather.ashx, asked for a place q=LATITUDE,LONGITUDE in decimal
// degrees, answers the weather XML built from the conditions on the command line, and other paths serve the
// placeholder images in images/ (or the folder IMAGES) by file name.
// Usage: WebServer PORT [WEATHER_CODE TEMP_C WIND_MPH VISIBILITY_KM REGION [IMAGES]]
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;

public static class WebServer
{
	public static void Main(string[] args)
	{
		Start(args);
		Console.WriteLine("Serving on http://127.0.0.1:" + args[0] + "/");
		Thread.Sleep(Timeout.Infinite);
	}

	public static HttpListener Start(string[] args)
	{
		string weather = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><data>"
			+ "<nearest_area><region>" + SecurityElement.Escape(Arg(args, 5, "London")) + "</region></nearest_area>"
			+ "<current_condition><temp_C>" + Arg(args, 2, "21") + "</temp_C><weatherCode>" + Arg(args, 1, "113") + "</weatherCode>"
			+ "<weatherDesc><![CDATA[Weather code " + Arg(args, 1, "113") + "]]></weatherDesc>"
			+ "<windspeedMiles>" + Arg(args, 3, "5") + "</windspeedMiles><visibility>" + Arg(args, 4, "10") + "</visibility>"
			+ "</current_condition></data>";
		string images = Arg(args, 6, Path.Combine(AppContext.BaseDirectory, "images"));

		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
		listener.Start();
		Thread thread = new Thread(() => {
			while(listener.IsListening) {
				HttpListenerContext context;
				try {
					context = listener.GetContext();
				}
				catch(Exception) {
					return;
				}
				string path = context.Request.Url.AbsolutePath;
				string file = Path.Combine(images, Path.GetFileName(path));
				string[] place = (context.Request.QueryString["q"] ?? "").Split(',');
				double degrees;
				bool located = place.Length == 2 && double.TryParse(place[0], NumberStyles.Float, CultureInfo.InvariantCulture, out degrees) && double.TryParse(place[1], NumberStyles.Float, CultureInfo.InvariantCulture, out degrees);
				byte[] body = path == "/free/v1/weather.ashx" ? (located ? Encoding.UTF8.GetBytes(weather) : null) : File.Exists(file) ? File.ReadAllBytes(file) : null;
				context.Response.StatusCode = body == null ? 404 : 200;
				if(body != null) context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		});
		thread.IsBackground = true;
		thread.Start();
		return listener;
	}

	private static string Arg(string[] args, int index, string otherwise)
	{
		return args.Length > index ? args[index] : otherwise;
	}
}
