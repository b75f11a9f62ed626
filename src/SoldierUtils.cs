/*
 * A singleton holding sprite lists for soldiers, cards and locked cards, each indexed by soldier
 * ID minus one. The first instance to wake becomes Instance and survives scene loads, and later
 * duplicates destroy themselves. spawnHero instantiates a hero prefab from Units by its two-digit
 * ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoldierUtils : MonoBehaviour {
	public static SoldierUtils Instance { get; private set; }

	[SerializeField]
	private List <Sprite> m_SoldierSprites;

	[SerializeField]
	private List <Sprite> m_CardSprites;
	[SerializeField]
	private List <Sprite> m_CardLockSprites;

	[SerializeField]
	private bool m_SetupComplete;

	private void Awake()
	{
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad (gameObject);
		} else {
			DestroyObject (gameObject);
		}
	}

	public Sprite getSoldierCardSprite(int soldierID, bool isLock = false)
	{
		if (isLock) {
			// ID 1 maps to element 0, and an ID of zero or one past the end of the list throws
			// ArgumentOutOfRangeException.
			return m_CardLockSprites [(soldierID - 1)];
		}
		return m_CardSprites [(soldierID - 1)];
	}

	public Sprite getSoldierSprite(int soldierID)
	{
		return m_SoldierSprites[(soldierID - 1)];
	}

	public static SoldierComponent spawnHero(int heroID) {
		// The name uses the same padding as ModelManager: hero 7 loads Units/Hero_07.
		SoldierComponent hero = Instantiate <SoldierComponent> ( Resources.Load<SoldierComponent>("Units/Hero_" + heroID.ToString("D2")));
		return hero;
	}

	private void OnValidate()
	{
		Reset ();
	}

	private void Reset()
	{
	}
}
