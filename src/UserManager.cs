/*
 * Keeps the player's diamonds, hero unlocks and last won level in PlayerPrefs. Diamonds are read
 * once in Awake, defaulting to Config.DEFAULT_DIAMOND, and are then held in m_CurrentDiamond. Each
 * successful change writes the value, saves it at once, and raises OnDiamondChanged with the new
 * total and the caller's delay. A hero counts as unlocked when its model has a zero CostUnlock or
 * its stored flag is nonzero, so the unlock queries need ModelManager's table to be loaded
 * already.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserManager : external.Singleton<UserManager> {

	/// <summary>
	/// The delay is passed unchanged to listeners, and this class never waits on it.
	/// </summary>
	public delegate void DiamondDelegate(int diamond, float delay = 0);
	public event DiamondDelegate OnDiamondChanged;

	private int m_CurrentDiamond;

	public UserManager(): base()
	{
	}

	private void Awake()
	{
		m_CurrentDiamond = PlayerPrefs.GetInt(KeyForDiamond (), Config.DEFAULT_DIAMOND);
	}

	public int CurrentDiamond { get { return m_CurrentDiamond; } }

	public bool AddDiamond(int amount, float delay = 0) {
		// A negative amount returns false and raises no event, while zero succeeds and still
		// raises the event.
		if (amount >= 0) {

			m_CurrentDiamond += amount;
			PlayerPrefs.SetInt (KeyForDiamond(), m_CurrentDiamond);
			PlayerPrefs.Save ();

			if (OnDiamondChanged != null) {
				OnDiamondChanged (m_CurrentDiamond, delay);
			}
			return true;
		}
		return false;
	}

	public bool UseDiamond(int amount, float delay = 0) {
		// With 10 diamonds, UseDiamond(10) leaves 0, and UseDiamond(11) returns false and changes
		// nothing.
		if (amount >= 0 && m_CurrentDiamond >= amount) {
			m_CurrentDiamond -= amount;
			PlayerPrefs.SetInt (KeyForDiamond(), m_CurrentDiamond);
			PlayerPrefs.Save ();

			if (OnDiamondChanged != null) {
				OnDiamondChanged (m_CurrentDiamond, delay);
			}
			return true;
		}
		return false;
	}

	public bool IsHeroDefaultUnlocked(int heroID) {
		// Throws KeyNotFoundException through SoldierInfoByID for any ID that ModelManager did not
		// load.
		return ModelManager.getInstance ().SoldierInfoByID (heroID).CostUnlock == 0;
	}

	public bool IsHeroUnlocked(int heroID) {
		if (IsHeroDefaultUnlocked (heroID)) {
			return true;
		}
		string key = KeyForHero (heroID);
		int heroUnlock = PlayerPrefs.GetInt (key, 0);
		return heroUnlock != 0;
	}

	public void UnlockHero(int heroID) {
		//unlock SoldierID if not be unlocked
		string key = KeyForHero (heroID);
		// Stores 1, and IsHeroUnlocked treats any nonzero value as unlocked.
		PlayerPrefs.SetInt (key, 1);
		PlayerPrefs.Save ();			
	}

	public List <int> ListLockedHero() {
		List <int> lstHeroID = new List <int>();

		SoldierInfoModel[] soldierModel = ModelManager.getInstance ().SoldierArray;

		foreach (var item in soldierModel) {
			// Heroes that are free by default never appear in this list, even though
			// IsHeroUnlocked would report them as unlocked.
			if (item.CostUnlock != 0 && !IsHeroUnlocked (item.ID))
				lstHeroID.Add (item.ID);
		}
		return lstHeroID;
	}

	//use for make use unlock is unique
	private string KeyForHero(int heroID) { return md5 ("hero" + heroID);}
	private string KeyForLevel() { return md5 ("level");}
	private string KeyForDiamond() { return md5 ("diamond"); }
	private string md5(string ss) { 
		// Returns its input as the key, so hero 3 is stored under hero3 and diamonds under
		// diamond.
		return ss.ToString();
	}

	public void WinLevel(int level) {
		string key = KeyForLevel ();
		// Overwrites the stored level even when the new one is lower, so the last call wins.
		PlayerPrefs.SetInt (key, level);
		PlayerPrefs.Save ();
	}

	public int MaxWonLevel() {
		string key = KeyForLevel ();
		int lv = PlayerPrefs.GetInt (key, 0);
		// The result is capped at Config.MAX_LEVEL, and when nothing has been saved the value
		// reads as 0 before the cap.
		return Mathf.Min(Config.MAX_LEVEL, lv);
	}
}
