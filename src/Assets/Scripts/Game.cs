using UnityEngine;

/*
ver 0.1 
ver 0.15 기본 Game() 을 통해 전역적으로 관리 가능하도록 구성 시작
ver 0.16 GameController 접근시 Game.instance().GameController 형태사용해야했던 것을 Game.GameController 로 개선 =>변수사용 불필요.
ver 0.2
ver 0.3
*/

public class Game : MonoBehaviour {

	static CoinManager cm;
	static StarManager sm;
	static GameController gc;
		
	public static GameController GameController
	{
		get{
			// Looked up by name once and cached; the scene must contain an object named
			// GameController.
			if( gc == null ){
				gc = GameObject.Find("GameController").GetComponent<GameController>();
				// 싱글톤을 사용하지 않은 이유: instantite 하는 것이 아니라 자기자신을 읽기때문에 instance()는 밀리초단위 반응속도때문에 에러가 발생할 수 있음.
			}
			return gc;
		}		
	} 
	
	public static CoinManager CoinManager
	{
		get{			
			// If the object is destroyed, Unity's == null is true and a new one is made from the
			// prefab.
			if( cm == null )
			{
				GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/CoinManager", typeof(GameObject)));
				cm = obj.GetComponent<CoinManager>();
				// Init runs before the manager is returned, so callers see the saved coin count.
				cm.Init();
			}
			
			return cm;
		}
	}
	
	public static StarManager StarManager
	{
		get{			
			if( sm == null )
			{
				GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/StarManager", typeof(GameObject)));
				sm = obj.GetComponent<StarManager>();
				sm.Init();
			}
			
			return sm;
		}
	}	
	
}
