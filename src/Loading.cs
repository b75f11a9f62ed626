/*
 * Shows a loading overlay from the Prefabs/Loading resource and removes it with a fade.
 * showLoading destroys any earlier overlay before it instantiates and records a new one.
 * hideLoading waits half a second, starts the fade, and destroys the object once the fade's
 * Duration has passed.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour {
	
	[SerializeField]
	private CanvasGroupFadeEffect m_CanvasFadeEffect;

	private static Loading s_Instance = null;

	public static void showLoading() {
		// A destroyed overlay compares equal to null through Unity's overloaded equality, so a
		// hidden overlay is not destroyed a second time.
		if (s_Instance != null) {
			DestroyObject(s_Instance.gameObject);
		}
		s_Instance = Instantiate( Resources.Load<Loading>("Prefabs/Loading"));
	}

	public static void hideLoading() {
		if (s_Instance != null) {
			s_Instance.hide();
		}
	}

	/// <summary>
	/// The instant path skips only the half-second wait; the fade still plays before the object is
	/// destroyed.
	/// </summary>
	private void hide(bool instant = false) {
		if (instant) {
			m_CanvasFadeEffect.hideEffect();
			StartCoroutine (coroutineDestroy());
		} else {
			StartCoroutine(coroutineHide());
		}
	}

	IEnumerator coroutineHide() {
		yield return new WaitForSeconds (0.5f);
		m_CanvasFadeEffect.hideEffect ();
		yield return coroutineDestroy ();
	}

	IEnumerator coroutineDestroy() {
		yield return new WaitForSeconds (m_CanvasFadeEffect.Duration);
		DestroyObject (gameObject);
	}

	private void OnValidate() {
		// Runs in the editor when values change, and fills the fade reference from the first
		// matching child.
		m_CanvasFadeEffect = GetComponentInChildren<CanvasGroupFadeEffect> ();
	}
}
