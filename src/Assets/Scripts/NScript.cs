using UnityEngine;
/**
 * All OBJ Script will be inherited from this class
 **/ 
public class NScript : MonoBehaviour {
	public bool showDebug = false;
	public bool showLog = false;
	
	private string log;
	
	/**
    * Print debug message
    **/ 
	public void PrintDebug (string text)
	{
		// Output only appears when showDebug is set; showLog is not checked here.
		if(showDebug){
			print (text);
		}
	}
}
