/*
 * Builds a table of soldier stats in Awake by loading the prefabs Units/Hero_01, Hero_02 and
 * onward in order until a load returns null. Each prefab is instantiated hidden and inactive so
 * its SoldierComponent, SoldierAttack and SoldierMove values can be copied into a
 * SoldierInfoModel, and the instance is then destroyed. Each model is keyed by the soldier's own
 * ID. SoldierArray returns the models as an array, and SoldierInfoByID looks up a single one.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelManager : external.Singleton<ModelManager> {
	
	public SoldierInfoModel[] SoldierArray { 
		get {
			// A new array is built on each call, so resizing or reordering it leaves the
			// dictionary as it was, but the model objects are shared.
			SoldierInfoModel[] lstSoldier = new SoldierInfoModel[m_Soldier.Count];
			m_Soldier.Values.CopyTo (lstSoldier, 0);
			return lstSoldier;
		}
	}

	private Dictionary<int, SoldierInfoModel> m_Soldier;

	private void Awake(){
		m_Soldier = new Dictionary<int, SoldierInfoModel> ();

		Debug.Log ("start add soldier to model list");
		int soldierID = 1;
		// D2 pads the number to two digits: ID 1 gives Units/Hero_01 and ID 12 gives
		// Units/Hero_12.
		GameObject soldierObject = Resources.Load <GameObject> ("Units/Hero_" + soldierID.ToString("D2"));

		while (soldierObject != null) {
			//intance to get model
			GameObject instance = Instantiate <GameObject> (soldierObject);
			instance.hideFlags = HideFlags.HideInHierarchy;
			instance.SetActive (false);

			Debug.Log ("process soldier: " + instance.name);

			SoldierComponent soldier = instance.GetComponent <SoldierComponent>();

			// A prefab without SoldierComponent is skipped and the scan goes on, so the loop stops
			// only at the first index whose prefab does not load.
			if (soldier == null) {
				Destroy (instance);
				soldierID++;
				soldierObject = Resources.Load <GameObject> ("Units/Hero_" + soldierID.ToString("D2"));
				continue;
			}

			SoldierAttack attack = instance.GetComponent <SoldierAttack> ();
			SoldierMove move = instance.GetComponent <SoldierMove> ();

			SoldierInfoModel model = new SoldierInfoModel ();
			model.ID = soldier.ID;
			model.AttackRange = attack.AttackRange;
			model.MoveSpeed = move.MaxSpeed;
			model.Type = soldier.Type;
			// Instantiate appends (Clone) to the object name, and removing it leaves the prefab's
			// name.
			model.Name = instance.name.Replace("(Clone)", string.Empty);
			model.Damage = attack.Damage;
			model.CostBuy = soldier.CostBuy;
			model.CostBuyMeat = soldier.CostBuyMeat;
			model.CostUnlock = soldier.CostUnlock;
			model.InitHP = soldier.HP;

			// The key is soldier.ID and not the file index, and Dictionary.Add throws
			// ArgumentException if two prefabs share an ID.
			m_Soldier.Add (model.ID, model);
			Destroy (instance);

			soldierID++;
			soldierObject = Resources.Load <GameObject> ("Units/Hero_" + soldierID.ToString("D2"));
		}
			
		Debug.Log ("PROCESS COMPLETE");
	}

	public SoldierInfoModel SoldierInfoByID(int ID) {
		// The dictionary indexer throws KeyNotFoundException for an ID that was not loaded.
		return m_Soldier [ID];
	}

}
