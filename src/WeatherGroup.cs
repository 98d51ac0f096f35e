/// <summary>
/// Numbering starts at 1, so the default value 0 names no member.
/// </summary>
public enum WeatherGroup
{
   Storm = 1,
   Snow = 2,
   Rain = 3,
   Cloud = 4,
   ColdRain = 5,
   FogHaze = 6,
   Wind = 7,
   Sun = 8,
   ClearNight = 9,
   Hot = 10,
   Cold = 11,
   Unavailable = 12,
}
