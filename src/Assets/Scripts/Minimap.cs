/*
 * Builds a cropped minimap with a marker at its center. Each frame it slides the crop window so
 * the tracked object's position sits under the marker, and turns the marker by the object's yaw.
 */
using UnityEngine;

public class Minimap : MonoBehaviour {
	
	public Rect rect;
	public Rect rtCrop;
	
	public Texture txBGMinimap;
	public Texture txAcc;
	
	
	
	DFElement eMinimap;
	
	DFElement eMyPosition;
	DFElement eQuestPosition;
	
	
	public DFElement GetElement()
	{
		return eMinimap;
	}
	
	public void AddPosition()
	{
		
	}
	
	// Use this for initialization
	void Start () {
		eMinimap = new DFCropElement(DFGUI.LayOut.LeftTop, rect, rtCrop, txBGMinimap);
		
		// The 30x30 marker is centered by subtracting half its size from the rect's center.
		eMyPosition = eMinimap.Add(new DFElement(DFGUI.LayOut.LeftTop, new Rect(rect.x+rect.width/2-15, rect.y+rect.height/2-15, 30, 30), txAcc));
	}
	
	

	// Update is called once per frame
	void Update () {
		
		GameObject go = GameObject.Find("CliusCar");
		if(go == null){
			return;
		}
		
		Transform tr = go.transform;
		
		
		
		Vector3 pos = tr.position;
		
		
		
		Vector3 testMax = new Vector3(330, 0, -340);
		Vector3 testMin = new Vector3(-320, 0, 340);
		
		
		
		float width 	= rtCrop.width;
		float height 	= rtCrop.height;
		
		
		
		// Position maps linearly between testMin and testMax; pos.x equal to testMin.x gives
		// originX = -rect.width/2 + width/2.
		float originX = -rect.width/2 + width/2 - (pos.x-testMin.x) / (testMax.x - testMin.x) * width;
		// The z fraction is subtracted from height, which flips that axis.
		float originY = -rect.height/2 + height/2 - (height - (pos.z-testMax.z) / (testMin.z - testMax.z) * height);
		
		DFCropElement cropElement = (DFCropElement)eMinimap;
		
		cropElement.ChangeCropRect(new Rect(originX, originY, rtCrop.width,rtCrop.height));
		
		eMyPosition.SetAngle(tr.rotation.eulerAngles.y);
		
		
	}
}
