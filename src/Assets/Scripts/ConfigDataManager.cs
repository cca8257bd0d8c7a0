/*
 * Looks up tab-separated values by key in a config text supplied through SetData.
 */
using UnityEngine;

/////////////////////////////////////////////////////////
// ConfigDataManager
// data txt read in text asset
/////////////////////////////////////////////////////////

public class ConfigDataManager {
	
	// static values
	const string URL = "http://www.game-studio.example/RP3D/RP3DCappuccino/Android_Config.txt";
	
	private string configData = string.Empty;
	
	public ConfigDataManager()
	{
	}
	
	public string GetData(string key)
	{
		int init = configData.IndexOf(key);
		
		if(init < 0)
			return string.Empty;
		
		// The key is matched as a substring, and only its first occurrence counts.
		string text = configData.Remove(0, init + key.Length);	// read from key
				
		int s1 = 0;
		int s2 = text.Length;
		
		for(int i=0; i<text.Length; i++){		
			string c = text.Substring(i, 1);
				
			if(c.CompareTo("\t") == 0){ // tab
				// The last tab before the line end marks where the value starts.
				s1 = i+1;
			}
			else if(c.CompareTo("\n") == 0){ // D enter						
				// This drops the character just before the newline. For example, "speed\t12\r\n"
				// yields "12". With no newline, the value runs to the end of the text.
				s2 = i -1;
				break;
			}			
		}
				
		string val = text.Substring(s1, s2 - s1);
		
		return val;
	}	
	
	public void SetData(string data)
	{		
		configData = data;
	}
	
}
