/// <summary>
/// Real groups run 0 to 4, so NumGroups counts them and None lies outside.
/// </summary>
public enum TagGroup
{
    None = -1,
    Date = 0,
    TimeOfDay = 1,
    MicrophoneInput = 2,
    Location = 3,
    Weather = 4,
    NumGroups = 5
}
