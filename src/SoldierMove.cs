/*
 * Move state of a soldier. Enabling it disables idle and attack, and Update cycles the walk frames
 * while stepping the position by the stored velocity. On each last frame it drops back to idle if
 * the target is gone or dead; otherwise it retargets the nearest living enemy and recomputes the
 * velocity. LateUpdate sets a flag when the controller allows an attack, and the next Update hands
 * the target to the attack state.
 */
using UnityEngine;

[RequireComponent(typeof(SoldierComponent))]
public class SoldierMove : MonoBehaviour {
	
	[SerializeField]
	private Sprite[] m_sprites;
	
	[SerializeField]
	private float m_fps;

	[SerializeField]
	private float m_maxSpeed;
	
	[SerializeField]
	private Vector2 m_velocity;

	private SoldierComponent m_soldierComponent;
	private GameController m_gameController;
	private SpriteRenderer spriteRenderer;
	private float m_time;
	private bool m_shouldAttack;

	[SerializeField]
	[ReadOnly]
	private SoldierComponent m_target;

	public float MaxSpeed {
		get { return m_maxSpeed; }
		set { m_maxSpeed = value; }
	}

	public float FPS {
		get { return m_fps; }
		set { m_fps = value; }
	}

	/// <summary>
	/// Setting a target immediately recomputes velocity and facing; a null target leaves the old
	/// velocity in place.
	/// </summary>
	public SoldierComponent Target {
		get { return m_target; }
		set {
			m_target = value;
			CheckChangeVeloc ();
		}
	}

	void OnValidate	() {
		if (m_fps == 0) {
			m_fps = 12;
		}
		
		if (m_sprites == null || m_sprites.Length == 0) {
			Debug.LogError ("invalid sprite frame move for soldier: " + gameObject.name);
		}
	}

	// Use this for initialization
	void Awake () {
		m_soldierComponent = GetComponent<SoldierComponent>();
		spriteRenderer = m_soldierComponent.SpriteRenderer;
		m_gameController = GameController.Instance;
	}
	
	void OnEnable() {
		m_soldierComponent.IdleComp.enabled = false;;
		m_soldierComponent.AttackComp.enabled = false;;
	}
	// Use this for initialization
	void Start () {
		m_time = 0;
		// Faces left unless the serialized starting velocity points right.
		m_soldierComponent.HeadLeft = m_velocity.x <= 0;
		
		m_shouldAttack = false;
	}
	
	// Update is called once per frame
	void Update () {
		
		m_time += Time.deltaTime;

		if (m_sprites.Length == 0) {
			return;
		}
		
		int index = (int)(m_time * m_fps);
		index %= m_sprites.Length;
		
		spriteRenderer.sprite = m_sprites [index];
		
		if (index == m_sprites.Length - 1) {
			
			// HitDamage clamps HP at zero, so an exact compare finds dead targets.
			if (Target == null || Target.HP == 0) {
				Target = null;
				
				// hien tai ko thay boss nao gan nhat, chuyen sang trang thai idle
				m_soldierComponent.IdleComp.enabled = true;
				
				return;
			}
			
			// kiem tra xem co target nao gan hon khong.
			CheckChangeTarget ();
			
			// kiem tra velocity
			CheckChangeVeloc ();
			
		}
		
		// The flag is raised in LateUpdate, so the switch to attack happens on the following
		// Update, and the soldier does not move during that update.
		if (m_shouldAttack) {
			m_soldierComponent.AttackComp.Enemy = Target;
			m_soldierComponent.AttackComp.enabled = true;
			Target = null;
			m_shouldAttack = false;
		} else {
			
			// Moves in world space at MaxSpeed units per second along the velocity.
			float x = transform.position.x + m_velocity.x * Time.deltaTime;
			float y = transform.position.y + m_velocity.y * Time.deltaTime;
			
			transform.position = new Vector3(x, y, transform.position.z);
		}
		
	}
	
	void LateUpdate(){
		if (GameController.Instance.CanAttack (m_soldierComponent, Target)) {
			m_shouldAttack = true;		
		}
	}
	
	
	void CheckChangeTarget(){
		if (m_gameController == null)
			return;
		
		SoldierComponent target = m_gameController.FindNearestAliveEnemy (m_soldierComponent);
		
		// kiem tra xem target co bi thay doi khong
		Target = target;
	}
	
	void CheckChangeVeloc(){
		if (m_target == null)
			return;
		
		// thay doi huong dien theo vi tri  x cua target
		float x = m_target.Position.x;
		float distance = Target.Position.x - m_soldierComponent.Position.x;
		// The aim x stops AttackRange short of the target, clamped to the soldier's own x. With
		// the target at 5, range 2 and the soldier at 0, the aim is 3; with the soldier at 4 it
		// stays 4, so there is no horizontal motion.
		if (distance < 0) {
			x = Mathf.Min (x + m_soldierComponent.AttackComp.AttackRange, m_soldierComponent.Position.x);
		} else {
			x = Mathf.Max (x - m_soldierComponent.AttackComp.AttackRange, m_soldierComponent.Position.x);
		}
		
		Vector2 veloc = new Vector2 (
			x - m_soldierComponent.Position.x,
			m_target.Position.y - m_soldierComponent.Position.y
			);
		
		// Normalizing and then scaling gives a speed of MaxSpeed; a zero vector stays zero, so the
		// soldier stops.
		veloc.Normalize ();
		veloc.Set (veloc.x * MaxSpeed, veloc.y * MaxSpeed);
		
		m_velocity = veloc;
		
		// With no horizontal velocity, facing falls back to the side the target is on.
		if (m_velocity.x == 0) {
			if (distance > 0)
				m_soldierComponent.HeadRight = true;
			else
				m_soldierComponent.HeadLeft = true;
		} else {
			if (m_velocity.x > 0)
				m_soldierComponent.HeadRight = true;
			else
				m_soldierComponent.HeadLeft = true;
		}
	}
}
