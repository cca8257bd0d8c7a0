/*
 * Holds the saved star total, written to PlayerPrefs "Star" on every change, and a per-stage
 * count. Use refuses when stars are short; otherwise it adds a negative amount, lowering both
 * counts.
 */
using UnityEngine;

public class StarManager : NScript {
	
	public int star = 0;
	public int starInStage = 0;
	public int starForClear = 0;
	
	public void ResetStar() { star = 0; }
	
	public bool Use(int count)
	{
		if(star < count) return false;
		
		Add (-count);
		return true;
	}
	
	public void Add(int add)
	{
		star += add;	
		starInStage += add;
		
		PlayerPrefs.SetInt("Star", star);			
	}
	
	public void SetStarInStage(int star)
	{
		print ("star = "+star);
		starInStage = star;	
	}
	
	public void Init()
	{
		star = PlayerPrefs.GetInt("Star");	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
