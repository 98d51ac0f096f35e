/// <summary>
/// Eight tag kinds numbered 0 to 7 with no gaps.
/// </summary>
public enum TagType
{
    Month = 0,
    Date = 1,
    Weekday = 2,
    Hour = 3,
    MicrophoneLevel = 4,
    Location = 5,
    WeatherCode = 6,
    WeatherTemp = 7
}
