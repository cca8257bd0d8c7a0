/*
 * Keeps one shared Car in a static field. The first instance() call spawns the prefab chosen by
 * the SelectedCar preference, which is 0 when that preference is unset.
 */
using UnityEngine;

public class CarCreator : MonoBehaviour {
	
	public int			index;	
	public static Car 	car;
	
	public Car instance()
	{
		// singleton
		if(car == null)
		{
			index = PlayerPrefs.GetInt("SelectedCar");
			
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/DorvotroCar" + index, typeof(GameObject)));
			car = obj.GetComponent<Car>();	
			car.name = "CliusCar";
			car.tag = "Player";
			
			// 최초값 설정
			car.rigidbody.useGravity = false;
			
			print("create car = " + car);
		}
		
		return car;
	}	
	
	void OnApplicationQuit()
	{
		// Clears the static reference so a later session spawns a fresh car.
		car = null;
	}
	
}
