/*
 * Runs a garage screen where the player picks one of three cars, buys locked ones with coins, and
 * confirms a choice. Show and Hide only toggle a flag, and the first Draw while shown builds the
 * element tree. OnGUI passes input to that tree only while it exists and is shown; button
 * callbacks then update the selection, ownership and labels. Purchases and the chosen car are
 * saved in PlayerPrefs, and Back or OK return MainGUI to the mode given to ChangeBackMode.
 */
using UnityEngine;

public class GUIGarage : MonoBehaviour {
	public Font fontCoin;
	public int totTrophy;
	public int totCoin;
	public int totStar;

	DFElement eView = null;
	GarageCarButton[] btCar;
	DFElement eBuy;
	/// <summary>
	/// price and buy are indexed by car slot, like btCar; buy is 1 for owned and 0 for not, so slot
	/// 0 starts owned at price 0.
	/// </summary>
	int[] price = {0, 200, 1000};
	int[] buy = {1, 0, 0};
	DFLabel lTrophy;
	DFLabel lCoin;
	DFLabel lStar;

	bool show = false;
	int selectedIndex = 0;
	MainGUI.GUIMode backMode;

	public void Show () {
		show = true;
	}

	public void Hide () {
		show = false;
	}
	
	public void Draw () {
		if (!show) return;
		if (eView == null) MakeView ();
		eView.Draw ();
	}

	/// <summary>
	/// These setters use labels created in MakeView, so they need the view to have been built by a
	/// Draw while shown.
	/// </summary>
	public void ChangeTrophy (int count) {
		lTrophy.ChangeText ("" + count);
	}

	public void ChangeCoin (int count) {
		lCoin.ChangeText ("" + count);
	}

	public void ChangeStar (int count) {
		lStar.ChangeText ("" + count);
	}


	public void ClickedBack (DFElement e) {
		MainGUI gui = GetComponent <MainGUI> ();
		gui.SetMode (backMode);
	}

	/// <summary>
	/// Saves the selected slot under "SelectedCar" before returning, while Back returns without
	/// saving.
	/// </summary>
	public void ClickedOk (DFElement e) {
		PlayerPrefs.SetInt ("SelectedCar", selectedIndex);
		MainGUI gui = GetComponent <MainGUI> ();
		gui.SetMode (backMode);
	}
	
	public void ChangeBackMode (MainGUI.GUIMode backMode) {
		this.backMode = backMode;
	}
	
	/// <summary>
	/// Matches the clicked element by reference, selects it and deselects the other two, then shows
	/// Buy only for an unowned slot; with buy {1,0,0}, clicking btCar[1] sets selectedIndex 1 and
	/// shows Buy.
	/// </summary>
	public void ClickedCar (DFElement e) {
		for (int i=0; i < 3; i++) {
			if (btCar[i] == e) {
				btCar[i].Select (true);
				selectedIndex = i;
			} else {
				btCar[i].Select (false);
			}
			print ("buy[selectedIndex] "+ buy[selectedIndex]);
		}
		if (buy[selectedIndex] == 0) {
			eBuy.Show (true);
		} else {
			eBuy.Show (false);
		}
		print ("selectedIndex "+ selectedIndex);
	}

	public void ClickedBuy (DFElement e) {
		// If UseCoin refuses, nothing changes; on success slot 2, for example, costs 1000, is
		// saved as "BuyCar2" = 1, unlocked, and the coin label is refreshed from CoinManager.coin.
		if (Game.CoinManager.UseCoin (price [selectedIndex])) {
			PlayerPrefs.SetInt ("BuyCar"+ selectedIndex, 1);
			buy[selectedIndex] = 1;
			GarageCarButton b = btCar[selectedIndex];
			b.Lock (false);
			eBuy.Show (false);
			ChangeCoin (Game.CoinManager.coin);
		}
	}

	void MakeView () {

		if (eView != null) return;
		
		eView = new DFElement (DFGUI.LayOut.LeftTop, DFGUI.ToAbsolute (new Rect (0, 0, Screen.width, Screen.height)), "");
		
		DFElement eBack = eView.Add (new DFElement (DFGUI.LayOut.CenterTop, new Rect (0, 0, 1280, 800), "Garage/garage_back_001"));
		eBack.Add (new DFElement (DFGUI.LayOut.LeftTop, new Rect (194, 42, 165, 40), "Garage/title-garage_001"));

		DFElement eTrophy = eBack.Add (new DFElement (DFGUI.LayOut.LeftTop, new Rect (502, 45, 0, 0), "Coin/total_trophy_bar_001"));
		DFElement eCoin = eBack.Add (new DFElement (DFGUI.LayOut.LeftTop, new Rect (698, 45, 0, 0), "Coin/total_coinstar_bar_001"));
		eTrophy.Add (new DFElement (DFGUI.LayOut.LeftTop, new Rect (63, 8, 0, 0), "Coin/total_trophy_001"));
		// Labels start from the public totals at build time; later values arrive through the
		// Change methods.
		lTrophy = (DFLabel)eTrophy.Add (new DFLabel (DFGUI.LayOut.LeftTop, new Rect (107, 10, 0, 0), "" + totTrophy, 33, Color.white, Color.black, fontCoin, 2) );
		print ("totTrophy = "+totTrophy);
		eCoin.Add (new DFElement (DFGUI.LayOut.LeftTop, new Rect (67, 9, 0, 0), "Coin/totalcoin_001"));
		lCoin = (DFLabel)eCoin.Add (new DFLabel (DFGUI.LayOut.LeftTop, new Rect (120, 10, 0, 0), "" + totCoin, 33, Color.white, Color.black, fontCoin, 2) );
		eCoin.Add (new DFElement (DFGUI.LayOut.LeftTop, new Rect (243, 5, 0, 0), "Coin/totalstar_001"));
		lStar = (DFLabel)eCoin.Add (new DFLabel (DFGUI.LayOut.LeftTop, new Rect (300, 10, 0, 0), "" + totStar, 33, Color.white, Color.black, fontCoin, 2) );	

		btCar = new GarageCarButton[3];
		btCar[0] = (GarageCarButton)eBack.Add (new GarageCarButton (DFGUI.LayOut.LeftTop, new Rect (167, 173, 0, 0), "Garage/car_mini_001", ClickedCar) );
		btCar[1] = (GarageCarButton)eBack.Add (new GarageCarButton (DFGUI.LayOut.LeftTop, new Rect (494, 172, 0, 0), "Garage/car_jeep_001", ClickedCar) );
		btCar[2] = (GarageCarButton)eBack.Add (new GarageCarButton (DFGUI.LayOut.LeftTop, new Rect (821, 172, 0, 0), "Garage/car_pr911_001", ClickedCar) );
		// Only slot 0 is unlocked here, and it starts selected to match selectedIndex 0.
		btCar [0].Lock (false);
		btCar [0].Select (true);
		btCar [1].Select (false);
		btCar [2].Select (false);
		eView.Add (new DFButton (DFGUI.LayOut.CenterTop, new Rect (-460, 690, 91, 91), "back", ClickedBack, DFButton.Phase.Click));

		eBack.Add (new DFButton (DFGUI.LayOut.LeftTop, new Rect (881,571,0,0), "Garage/bttn_OK_001", ClickedOk, DFButton.Phase.Click));
		// Buy sits on the same spot as OK and stays hidden until an unowned car is picked.
		eBuy = eBack.Add (new DFButton (DFGUI.LayOut.LeftTop, new Rect (881,571,0,0), "Garage/bttn_buy_001", ClickedBuy, DFButton.Phase.Click));
		eBuy.Show (false);
		// Starts at 1 because slot 0 is always owned; PlayerPrefs.GetInt returns 0 for a missing
		// key, so cars never bought stay locked.
		for (int i=1; i<buy.Length; i++) {
			buy[i] = PlayerPrefs.GetInt ("BuyCar"+ i);
			if (buy[i] == 1) {
				btCar[i].Lock (false);
			}
		}
	}


	void Start () {
	
	}
	

	void Update () {
	
	}
	
	void OnGUI () {
		if (eView == null || !show) return;
		eView.Update ();
	}
}
