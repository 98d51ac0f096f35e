/// <summary>
/// Two kinds of audio sub-item; Clip is the zero default.
/// </summary>
public enum AudioSubItemType
{
   Clip,
   Item
}
