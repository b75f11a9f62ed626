using UnityEngine;

/// <summary>
/// Attack state: plays the attack frames in a loop and hits Enemy once on each loop's last frame;
/// with the enemy gone, dead or out of range it hands back to idle.
/// </summary>
[RequireComponent(typeof(SoldierComponent))]
public class SoldierAttack : MonoBehaviour
{
	[SerializeField]
	private Sprite[] m_sprites;

	[SerializeField]
	private float m_fps;

	[SerializeField]
	private float m_attackRange;

	[SerializeField]
	private int m_damage;

	[SerializeField]
	[ReadOnly]
	private SoldierComponent m_enemy;

	private SoldierComponent m_soldierComponent;
	private SpriteRenderer m_spriteRenderer;
	private float m_time;
	private int m_lastHitLoop;

	public float FPS
	{
		get { return m_fps; }
		set { m_fps = value; }
	}

	public float AttackRange
	{
		get { return m_attackRange; }
	}

	public int Damage
	{
		get { return m_damage; }
	}

	/// <summary>
	/// One hit a loop: damage 12 over 6 frames at 12 fps is 24 a second.
	/// </summary>
	public float DPS
	{
		get { return m_damage * m_fps / m_sprites.Length; }
	}

	public SoldierComponent Enemy
	{
		get { return m_enemy; }
		set { m_enemy = value; }
	}

	void OnValidate()
	{
		if (m_fps == 0)
		{
			m_fps = 12;
		}
		if (m_sprites == null || m_sprites.Length == 0)
		{
			Debug.LogError("invalid sprite attack anim for soldier: " + gameObject.name);
		}
	}

	void Awake()
	{
		m_soldierComponent = GetComponent<SoldierComponent>();
		m_spriteRenderer = m_soldierComponent.SpriteRenderer;
	}

	void OnEnable()
	{
		m_soldierComponent.IdleComp.enabled = false;
		m_soldierComponent.MoveComp.enabled = false;

		// Each attack starts its swing from the first frame.
		m_time = 0;
		m_lastHitLoop = -1;
	}

	void Update()
	{
		if (!GameController.Instance.CanAttack(m_soldierComponent, m_enemy))
		{
			m_enemy = null;
			m_soldierComponent.IdleComp.enabled = true;
			return;
		}

		if (m_enemy.Position.x - m_soldierComponent.Position.x > 0)
			m_soldierComponent.HeadRight = true;
		else
			m_soldierComponent.HeadLeft = true;

		m_time += Time.deltaTime;

		if (m_sprites.Length == 0)
		{
			return;
		}

		int frame = (int)(m_time * m_fps);
		int index = frame % m_sprites.Length;

		m_spriteRenderer.sprite = m_sprites[index];

		// The last frame lasts several Updates; the loop number makes it hit only once a loop.
		int loop = frame / m_sprites.Length;
		if (index == m_sprites.Length - 1 && loop != m_lastHitLoop)
		{
			m_lastHitLoop = loop;
			m_enemy.HitDamage(m_damage);
		}
	}
}
