using System.Collections.Generic;

/// <summary>
/// Debug overlay data: the latest text logged under each key.
/// </summary>
public static class DebugHUD
{
	static Dictionary<string, string> lines = new Dictionary<string, string>();

	public static void Log(string key, string text)
	{
		lines[key] = text;
	}
}
