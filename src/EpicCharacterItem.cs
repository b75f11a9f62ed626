/*
 * Animates a character image on the UI by alternating two sprite loops: five passes over the idle
 * frames, then one pass over the attack frames, repeating while the object is enabled. OnEnable
 * starts the idle coroutine, and the last step of each coroutine starts the other one. updateData
 * stores a soldier model and sets the idle image from SoldierUtils, so SoldierUtils.Instance must
 * already exist when it is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class EpicCharacterItem : MonoBehaviour {

	/// <summary>
	/// This is a float constant, so 1 / FPS is float division and gives about 0.167 seconds per
	/// frame.
	/// </summary>
	private const float FPS = 6;

	[SerializeField]
	private Image m_CharacterIdleImage;
	[SerializeField]
	private Image m_CharacterAttImage;
	[SerializeField]
	int m_SoliderID;

	//anim
	[SerializeField]
	private List <Sprite> m_IdleSprites;
	[SerializeField]
	private List <Sprite> m_AttackSprites;

	private float m_Time;

	private SoldierInfoModel m_Model;
	public int SoldierID { get { return m_SoliderID; } }
	public SoldierInfoModel Model { get { return m_Model; } }

	public void updateData(SoldierInfoModel model) {
		m_Model = model;

		m_CharacterIdleImage.sprite = SoldierUtils.Instance.getSoldierSprite (model.ID);
	}

	private void OnEnable() {
		StartCoroutine (coroutineAnimIdle ());
	}

	IEnumerator coroutineAnimIdle() {
		enableAttack (false);

		// With 4 idle sprites, five passes make 20 frames at 6 FPS, which is about 3.3 seconds
		// before each attack.
		for (int loop = 0; loop < 5; loop++) {
			for (int index = 0; index < m_IdleSprites.Count; index++) {
				m_CharacterIdleImage.sprite = m_IdleSprites[index];
				yield return new WaitForSeconds (1 / FPS);
			}
		}
		// The two coroutines start each other and end, so no cycle is left waiting on the next.
		StartCoroutine (coroutineAnimAttack ());
	}

	IEnumerator coroutineAnimAttack() {
		enableAttack (true);
		for (int index = 0; index < m_AttackSprites.Count; index++) {
			m_CharacterAttImage.sprite = m_AttackSprites [index];
			yield return new WaitForSeconds (1 / FPS);
		}
		StartCoroutine (coroutineAnimIdle ());
	}

	/// <summary>
	/// Exactly one of the two images is active, so the idle image and the attack image never show
	/// together.
	/// </summary>
	private void enableAttack(bool enabled) {
		m_CharacterIdleImage.gameObject.SetActive (!enabled);
		m_CharacterAttImage.gameObject.SetActive (enabled);
	}

	private void OnValidate()
	{
		Reset ();
	}

	private void Reset()
	{
	}
}
