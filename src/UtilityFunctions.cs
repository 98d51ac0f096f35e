using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Shared layout values and helpers. The layout is designed for a 640 unit wide camera, one unit a pixel.
/// </summary>
public class UtilityFunctions {

	public const float backWidthFactor = 0.1f;
	public const float backHeightFactor = 0.94f;
	public const float screenSlideOnTime = 0.5f;
	public const float screenSlideOffTime = 0.5f;
	public const float defaultWidth = 640f;
	
	private const double earthRadiusKm = 6371.0;
	private const double kmPerMile = 1.609344;
	
	private static System.Random random = new System.Random();
	
	
	// - - - - - - - - - - - - - - - - - - - - Camera
	public static float GetCamWorldHeight() {
		return Camera.main.orthographicSize * 2f;
	}
	
	public static float GetCamWorldWidth() {
		return GetCamWorldHeight() * GetScreenRatio();
	}
	
	/// <summary>
	/// Width over height, so a portrait screen gives less than 1.
	/// </summary>
	public static float GetScreenRatio() {
		return (float)Screen.width / (float)Screen.height;
	}
	
	
	// - - - - - - - - - - - - - - - - - - - - Dates
	public static string GetStringForWeekday(DayOfWeek day, bool shortForm) {
		string name = day.ToString();
		return shortForm ? name.Substring(0, 3) : name;
	}
	
	/// <summary>
	/// month runs from 1 (January) to 12.
	/// </summary>
	public static string GetStringForMonth(int month, bool shortForm = true) {
		string name = new DateTime(2000, month, 1).ToString("MMMM", System.Globalization.CultureInfo.InvariantCulture);
		return shortForm ? name.Substring(0, 3) : name;
	}
	
	
	// - - - - - - - - - - - - - - - - - - - - Distance
	/// <summary>
	/// Great-circle distance between two points given in degrees, in km.
	/// </summary>
	public static double HaversineDistance(double lat1, double lon1, double lat2, double lon2) {
		return HaversineDistance(lat1, lon1, lat2, lon2, true);
	}
	
	/// <summary>
	/// In km when inKilometres is set, else in miles.
	/// </summary>
	public static double HaversineDistance(double lat1, double lon1, double lat2, double lon2, bool inKilometres) {
		double dLat = ToRadians(lat2 - lat1);
		double dLon = ToRadians(lon2 - lon1);
		double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
			+ Math.Cos(ToRadians(lat1)) * Math.Cos(ToRadians(lat2)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
		double km = earthRadiusKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
		return inKilometres ? km : km / kmPerMile;
	}
	
	private static double ToRadians(double degrees) {
		return degrees * Math.PI / 180.0;
	}
	
	
	// - - - - - - - - - - - - - - - - - - - - Misc
	/// <summary>
	/// The numbers 0 to size-1 in a random order.
	/// </summary>
	public static int[] GetShuffledIntArrayOfSize(int size) {
		int[] array = new int[size];
		for(int i = 0; i < size; i++) array[i] = i;
		for(int i = size - 1; i > 0; i--) {
			int j = random.Next(i + 1);
			int temp = array[i];
			array[i] = array[j];
			array[j] = temp;
		}
		return array;
	}
	
	public static string GetDocsPathForFileName(string fileName) {
		return Application.persistentDataPath + "/" + fileName;
	}
	
	public static bool CheckDocsFileExists(string fileName) {
		return File.Exists(GetDocsPathForFileName(fileName));
	}
	
	/// <summary>
	/// Only the editor has a console to clear; a device build has nothing to do here.
	/// </summary>
	public static void ClearLog() {
	}
}
