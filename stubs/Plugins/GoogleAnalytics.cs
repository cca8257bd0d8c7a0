// Stand-in for the Google Analytics plug-in: keeps and reports the screens logged; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalytics
{
	static GoogleAnalytics theInstance;
	public List<string> screens = new List<string>();

	public static GoogleAnalytics instance
	{
		get { return theInstance ?? (theInstance = new GoogleAnalytics()); }
	}

	public void LogScreen(string title)
	{
		screens.Add(title);
		Player.report("analytics: " + title);
	}
}
