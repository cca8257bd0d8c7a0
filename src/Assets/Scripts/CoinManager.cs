/*
 * Tracks the coin total, which is saved under the Coin preference, and the amount gained during
 * the current stage. It also stores a per-stage flag under the key "Coin " plus the stage number.
 */
using UnityEngine;

public class CoinManager : NScript {

	public int coin;
	public int coinInStage;
	public int coinForClear;  // 클리어 완료시 추가되는 보상

	public CoinManager()
	{
	}	

	public void SaveCoin(int stage)
	{
		PlayerPrefs.SetInt("Coin " + stage, 1);
	}	
	
	public int LoadCoin(int stage)
	{
		// Returns 1 if SaveCoin ran for this stage, otherwise 0.
		return PlayerPrefs.GetInt("Coin " + stage);
	}	

	/// <summary>
	/// For example, with coin 5, UseCoin(7) returns false and changes nothing.
	/// </summary>
	public bool UseCoin(int count)
	{
		if(this.coin < count)
			return false;
		
		AddCoin(-count);
		
		return true;
	}

	public void AddCoin(int add)
	{	
		PrintDebug("coin : " + coin + " > " + (coin + add));
		
		coin = coin + add;
		PlayerPrefs.SetInt("Coin", coin);

		// A spend also goes through here, so it lowers coinInStage as well.
		coinInStage += add;
	}

	public void ResetCoinInStage()
	{
		this.coinInStage = 0;
	}

	public virtual void Init()
	{
		coin = PlayerPrefs.GetInt("Coin");
	}

	void Update () {
	
		
	}
	
	
}
