/*
 * Plays a soldier's death. On start it removes the soldier from the game controller, schedules
 * destruction after the delay, hides the shadow and plays the death sound. Update steps the frames
 * at the set rate and, after the last frame, fades the body material toward clear until alpha
 * reaches zero or the object is destroyed.
 */
using UnityEngine;

public class SoldierDie : MonoBehaviour {
	
	[SerializeField]
	private Sprite[] m_sprites;
	
	[SerializeField]
	private float m_fps;
	
	[SerializeField]
	private float m_delayDestroy;
	
	public float DelayDestroy {
		get {
			return m_delayDestroy;
		}
		set {
			m_delayDestroy = value;
		}
	}
	
	public float FPS {
		get { return m_fps; }
		set { m_fps = value; }
	}
	
	private SpriteRenderer m_spriteRenderer;
	private float m_time;
	private bool m_fading;
	
	void OnValidate	() {
		// A zero rate would hold the frame index at 0, so the editor defaults it to 12.
		if (m_fps == 0) {
			m_fps = 12;
		}
		if (m_sprites == null || m_sprites.Length == 0) {
			Debug.LogError ("invalid sprite dead anim for soldier: " + gameObject.name);
		}
	}
	
	// Use this for initialization
	void Awake() {
		m_spriteRenderer = transform.Find ("body").GetComponent<SpriteRenderer> ();
	}
	
	// Use this for initialization
	void Start () {
		m_time = 0;
		m_fading = false;

		if (GameController.Instance) {
			GameController.Instance.RemoveSoldier(gameObject);
		}
		
		Object.DestroyObject (gameObject, m_delayDestroy);
		
		Transform shadowTransform = transform.Find ("shadow");
		SpriteRenderer shadowSpriteRenderer = shadowTransform.GetComponent<SpriteRenderer> ();
		shadowSpriteRenderer.enabled = false;
		
		AudioManager.playEffect (SoundConfig.SFX_DEAD);
	}
	
	// Update is called once per frame
	void Update () {
		
		if (m_fading) {
			Color currentColor = m_spriteRenderer.material.color;
			// Each update moves the colour a fraction of delay times deltaTime toward clear; with
			// a delay of 2 at 60 fps that is about 3% per frame.
			m_spriteRenderer.material.color = Color.Lerp(currentColor, Color.clear, m_delayDestroy * Time.deltaTime);
			if (m_spriteRenderer.material.color.a <= 0) {
				enabled = false;
			}
		} else {
			m_time += Time.deltaTime;
			
			if (m_sprites.Length == 0) {
				return;
			}

			int index = (int)(m_time * m_fps);
			index %= m_sprites.Length;
			
			m_spriteRenderer.sprite = m_sprites [index];
			
			if (index == m_sprites.Length - 1) {
				m_time = 0;
				m_fading = true;
			}
		}
		
	}
}
