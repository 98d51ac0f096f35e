/// <summary>
/// Where the saved collection's files sit in its folder, and their extension: none of either, so that the
/// names ES2.GetFiles lists are the names SaveModule saved them under.
/// </summary>
public class SystemInfoModule {
	public static readonly string myDataFileFolder = string.Empty;
	public static readonly string myDataFileExtension = string.Empty;
}
