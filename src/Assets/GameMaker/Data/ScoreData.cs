/*
 * Plain record of one play result: medals, stage number and lap time.
 */
using UnityEngine;

public class ScoreData {
	
    public int medals;
	public int stageNum;
    
	public int lapTime;

    public ScoreData()
    {        
    }
	
}
