/*
 * Moves a child body to inspector-set local offsets each physics step, choosing the idle, move or
 * attack position by the parent soldier's active state and keeping its own z.
 */
using UnityEngine;

public class EnemyBodyChangePosition : MonoBehaviour
{
	private Vector3 m_OriginalPosition = Vector3.zero;

	[SerializeField]
	private Vector2 MovePosition;
	
	[SerializeField]
	private Vector2 AttackPosition;
	
	[SerializeField]
	private Vector2 IdlePosition;

	[SerializeField]
	[ReadOnly]
	private string m_CurrentSprite;

	[SerializeField]
	private bool m_AlreadySet;

	private SoldierComponent m_soldierComponent;
	
	void Start(){
		// GetComponentInParent checks this object first, then its ancestors, so the body finds the
		// soldier it belongs to.
		m_soldierComponent = GetComponentInParent<SoldierComponent> ();
		m_OriginalPosition = transform.localPosition;
	}

	// Update is called once per frame
	void Update ()
	{

	}

	void OnValidate ()
	{
		Reset();
	}

	void Reset ()
	{
	}

	void FixedUpdate ()
	{
		// States are checked in the order idle, move, attack; if none is active the position is
		// left unchanged.
		if (m_soldierComponent.IsIdle()){
			transform.localPosition = new Vector3(IdlePosition.x, IdlePosition.y, transform.localPosition.z);
		}else if (m_soldierComponent.IsMove()){
			transform.localPosition = new Vector3(MovePosition.x, MovePosition.y, transform.localPosition.z);
		}else if (m_soldierComponent.IsAttack()){
			transform.localPosition = new Vector3(AttackPosition.x, AttackPosition.y, transform.localPosition.z);
		}
	}
}
