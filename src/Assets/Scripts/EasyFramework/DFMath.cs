/*
 * GetShuffle returns each integer from min to max inclusive once, in random order; for example, 3
 * to 5 gives three values.
 */
using UnityEngine;
using System.Collections.Generic;

public class DFMath {

	public static int[] GetShuffle(int min, int max)
	{
		int count = max - min + 1;
		int[] values = new int[count];
		
		List<int> list = new List<int>();
		
		for(int i=min;i<=max;i++){
			list.Add(i);
		}
		
		for(int i=0;i<count;i++)
		{
			int rand = Random.Range(0, list.Count);
			values[i] = list[rand];
			list.RemoveAt(rand);
		}
		
		
		return values;
	}
	
}
