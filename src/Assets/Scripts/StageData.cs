/*
 * Per-stage gold and silver values plus a life count; ToString formats them as (gold, silver,
 * life).
 */
using UnityEngine;

public class StageData {
	
	public float gold;  // text
	public float silver;	// text
	
	public int life;	// same with collected medal
	
	public StageData(float gold, float silver, int life)
	{
		this.gold = gold;
		this.silver = silver;
		this.life = life;
	}
	
	public override string ToString ()
	{
		 return "(" + gold + ", " + silver + ", " + life + ")";
	}
}
