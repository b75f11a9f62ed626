/*
 * Holds a soldier's stats and links its idle, move, attack and die behaviours, which form a state
 * machine by enabling and disabling one another. Awake finds them and starts in idle. Each physics
 * step checks HP; at zero it disables every state and itself, then enables the die component.
 * HitDamage subtracts damage less defence, clamped at zero.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

public class SoldierComponent : MonoBehaviour {
	
	[SerializeField]
	public SoldierType Type;

	[SerializeField]
	public Side Side;

	[SerializeField]
	public int ID;
	
	[SerializeField]
	public int HP;
	
	[SerializeField]
	public int Defence;

	[SerializeField]
	public int CostBuyMeat;

	[SerializeField]
	public int CostBuy;

	[SerializeField]
	public int CostUnlock;

	public SoldierIdle IdleComp { get; set; }

	public SoldierMove MoveComp { get; set; }
	
	public SoldierAttack AttackComp {get;set;}

	public Vector2 Position {
		get {
			return transform.position;
		}
	}

	public SpriteRenderer SpriteRenderer  { get; set; }
	
	public bool HeadLeft {
		get {
			return transform.localScale.x > 0;
		}
		set {
			// Scale x of 1 means facing left here, so HeadLeft is true only for a positive x;
			// flipping also mirrors every child.
			transform.localScale = new Vector3(value ? 1 : -1 , 1, 1);
		}
	}
	
	public bool HeadRight {
		get {
			return transform.localScale.x < 0;
		}
		set {
			transform.localScale = new Vector3(value ? -1 : 1, 1, 1);
		}
	}

	void Awake() {
		// Requires a child named "body" holding a SpriteRenderer; the idle and move states draw
		// their frames into it.
		SpriteRenderer = transform.Find("body").GetComponent<SpriteRenderer>();
		IdleComp = GetComponent<SoldierIdle>();
		AttackComp = GetComponent<SoldierAttack>();
		MoveComp = GetComponent<SoldierMove>();
		SoldierDie die = GetComponent<SoldierDie> ();
		
		IdleComp.enabled = true;
		AttackComp.enabled = false;
		MoveComp.enabled = false;

		if (die) {
			die.enabled = false;
		}
		
	}
	
	void FixedUpdate() {
		if (HP <= 0) {
			IdleComp.enabled = false;
			MoveComp.enabled = false;
			AttackComp.enabled = false;
			enabled = false;

			SoldierDie die = GetComponent<SoldierDie> ();
			if (die) {
				die.enabled = true;
			}
		}
		
	}
	
	public void HitDamage(int damage){
		// Example: damage 10 against defence 4 removes 6 HP; damage at or below defence removes
		// nothing.
		int realDamage = Mathf.Max (0, damage - Defence);
		HP = Mathf.Max(HP - realDamage, 0);

		Debug.Log (gameObject.name + " hit damage: " + damage + ", hp = " + HP);
	}
	
	public bool IsIdle ()
	{
		// Uses isActiveAndEnabled, so a state on an inactive GameObject also counts as not
		// running.
		return IdleComp != null && IdleComp.isActiveAndEnabled;
	}
	
	public bool IsMove ()
	{
		return MoveComp != null && MoveComp.isActiveAndEnabled;
	}
	
	public bool IsAttack ()
	{
		return AttackComp != null && AttackComp.isActiveAndEnabled;
	}
}
