// Stand-in for Easy Save 2: a small working store under Application.persistentDataPath. A path is a file,
// or "file?tag=name" for one tagged value in it; each file holds its tags as JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class ES2
{
	private static void Split(string path, out string file, out string tag)
	{
		int at = path.IndexOf("?tag=");
		file = Path.Combine(Application.persistentDataPath, at < 0 ? path : path.Substring(0, at));
		tag = at < 0 ? null : path.Substring(at + "?tag=".Length);
	}

	private static Dictionary<string, string> Read(string file)
	{
		if(!File.Exists(file)) return new Dictionary<string, string>();
		return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
	}

	public static void Save<T>(T param, string path)
	{
		string file, tag;
		Split(path, out file, out tag);
		Dictionary<string, string> tags = Read(file);
		tags[tag ?? string.Empty] = Convert.ToString(param, CultureInfo.InvariantCulture);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, JsonSerializer.Serialize(tags));
	}

	public static T Load<T>(string path)
	{
		string file, tag;
		Split(path, out file, out tag);
		return (T)Convert.ChangeType(Read(file)[tag ?? string.Empty], typeof(T), CultureInfo.InvariantCulture);
	}

	public static bool Exists(string path)
	{
		string file, tag;
		Split(path, out file, out tag);
		if(tag != null) return Read(file).ContainsKey(tag);
		return File.Exists(file) || Directory.Exists(file);
	}

	public static string[] GetFiles(string path)
	{
		string folder, tag;
		Split(path, out folder, out tag);
		string[] files = Directory.GetFiles(folder);
		for(int i = 0; i < files.Length; i++) files[i] = Path.GetFileName(files[i]);
		Array.Sort(files, StringComparer.Ordinal);
		return files;
	}
}
