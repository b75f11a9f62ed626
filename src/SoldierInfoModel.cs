/*
 * A plain data record of one soldier's stats and costs, which ModelManager fills from prefab
 * components.
 */
using UnityEngine;

public class SoldierInfoModel {

	public int ID;
	public string Name;
	public int Damage;
	public SoldierType Type;
	public int InitHP;

	public float AttackRange;
	public float MoveSpeed;

	public int CostBuy;
	public int CostBuyMeat;
	public int CostUnlock;

}
