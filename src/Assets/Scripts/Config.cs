/*
 * Download fetches url, parses the text and then sends Config_DownLoaded; on error it logs and
 * never sends it. GetValue gives an empty string for a missing entry, as it does before the
 * download ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/////////////////////////////////////////////////////////
// Config
// INI text ([Section], key=value) downloaded from url
/////////////////////////////////////////////////////////

public class Config : MonoBehaviour {

	public string url;

	private Dictionary<string, string> values = new Dictionary<string, string>();

	public IEnumerator Download()
	{
		WWW www = new WWW(url);
		yield return www;

		if(www.error != null) {
			Debug.Log("Config.Download : error = " + www.error);
			yield break;
		}

		string section = string.Empty;
		foreach(string line in www.text.Split('\n')) {
			string l = line.Trim();
			int i = l.IndexOf('=');
			if(l.StartsWith("[") && l.EndsWith("]")) {
				section = l.Substring(1, l.Length - 2).Trim();
			}
			else if(0 < i) {
				// Keyed as section, newline, key: [Car] then speed=3 gives "Car\nspeed"; repeats
				// overwrite, and lines lacking '=' or starting with it are skipped.
				values[section + "\n" + l.Substring(0, i).Trim()] = l.Substring(i + 1).Trim();
			}
		}
		SendMessage("Config_DownLoaded");
	}

	public string GetValue(string section, string key)
	{
		string value;
		if(values.TryGetValue(section + "\n" + key, out value)) {
			return value;
		}
		return string.Empty;
	}
}
