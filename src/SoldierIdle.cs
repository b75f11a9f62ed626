/*
 * Idle state of a soldier. Enabling it disables move and attack, and Update cycles the idle
 * frames. Each time the last frame shows while the game is playing, it asks the controller for the
 * nearest living enemy, then either enables attack against it, when the controller says an attack
 * is possible, or hands it to the move state if the soldier can move.
 */
using UnityEngine;

[RequireComponent(typeof(SoldierComponent))]
public class SoldierIdle : MonoBehaviour {
	
	[SerializeField]
	private Sprite[] m_sprites;
	
	[SerializeField]
	private float m_fps;

	public float FPS {
		get { return m_fps; }
		set { m_fps = value; }
	}

	private SoldierComponent m_soldierComponent;
	private SpriteRenderer m_spriteRenderer;
	private float m_time;
	
	void OnValidate	() {
		if (m_fps == 0) {
			m_fps = 12;
		}
		if (m_sprites == null || m_sprites.Length == 0) {
			Debug.LogError ("invalid sprite idle anim for soldier: " + gameObject.name);
		}
	}
	
	// Use this for initialization
	void Awake () {
		m_soldierComponent = GetComponent<SoldierComponent>();
		m_spriteRenderer = m_soldierComponent.SpriteRenderer;
	}
	
	void OnEnable() {
		m_soldierComponent.AttackComp.enabled = false;
		m_soldierComponent.MoveComp.enabled = false;
	}

	// Use this for initialization
	void Start () {
		m_time = 0;
	}
	
	// Update is called once per frame
	void Update () {

		if (m_spriteRenderer == null) {
			return;
		}
		
		m_time += Time.deltaTime;

		if (m_sprites.Length == 0) {
			return;
		}
		
		// The frame index comes from elapsed time: 0.5 s at 12 fps is frame 6, wrapped by the
		// frame count.
		int index = (int)(m_time * m_fps);
		index %= m_sprites.Length;
		
		m_spriteRenderer.sprite = m_sprites [index];
		
		// The last frame can stay on screen for several updates, so the enemy lookup may run on
		// each of them.
		if (index == m_sprites.Length - 1) {
			FindAndAttack();
		}
		
	}
	
	void FindAndAttack(){
		if (GameController.Instance == null ||
		    GameController.Instance.CurrentState != GameState.Playing) {
			return;
		}

		SoldierComponent target = GameController.Instance.FindNearestAliveEnemy (m_soldierComponent);
		if (target != null)
		{			
			if (GameController.Instance.CanAttack(m_soldierComponent, target))
			{
				SoldierAttack attack = m_soldierComponent.AttackComp;
				attack.Enemy = target;
				attack.enabled = true;
			}
			else
			{
				SoldierMove move = m_soldierComponent.MoveComp;
				// A soldier with zero speed never moves; it stays idle until an enemy becomes
				// attackable.
				if (move != null && move.MaxSpeed != 0) {
					move.Target = target;
					move.enabled = true;
				}
			}
		}
	}
}
