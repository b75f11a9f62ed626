/*
 * Shows one message popup at a time from the Prefabs/Popup resource, with up to three buttons.
 * showPopup closes the current popup, instantiates a new one, fills in the title and text, and
 * sets up the buttons through addCallback. The first button always appears and is labelled OK when
 * no label is given. Awake hides every button and wires each one to destroy the popup, so every
 * visible button closes it, and the caller's callback is added after that listener.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Popup : MonoBehaviour {
	
	private static Popup s_CurrentInstance = null;

	[SerializeField]
	private Text m_TextTitle;
	[SerializeField]
	private Text m_TextContent;

	[SerializeField]
	private Button[] m_Buttons;

	public static Popup showPopup(
		string title, string message, 
		string button1 ="", UnityAction callback1 = null, 
		string button2 ="", UnityAction callback2 = null, 
		string button3 = "", UnityAction callback3 = null) {
		// Destroy is deferred until the end of the frame, so the old popup can still be on screen
		// for the rest of this frame.
		closeAllPopup ();
		s_CurrentInstance = GameObject.Instantiate (Resources.Load <Popup> ("Prefabs/Popup"));

		s_CurrentInstance.m_TextTitle.text = title;
		s_CurrentInstance.m_TextContent.text = message;
		if (!string.IsNullOrEmpty (button1)) {
			s_CurrentInstance.addCallback (0, button1, callback1);
		} else {
			s_CurrentInstance.addCallback (0, "OK", callback1);
		}

		if (!string.IsNullOrEmpty (button2)) {
			s_CurrentInstance.addCallback (1, button2, callback2);
		}

		if (!string.IsNullOrEmpty (button3)) {
			s_CurrentInstance.addCallback (2, button3, callback3);
		}

		return s_CurrentInstance;
	}

	public static void closeAllPopup() {
		// The implicit bool conversion is false for a destroyed object, so a popup that was
		// already closed is skipped.
		if(s_CurrentInstance)
			s_CurrentInstance.destroySelf ();
	}

	private void Awake() {
		foreach (Button btn in m_Buttons) {
			btn.onClick.RemoveAllListeners ();
			// Listeners run in the order they were added, so a click queues destroySelf first and
			// then calls the caller's callback. Because destruction is deferred, the callback
			// still runs.
			btn.onClick.AddListener (destroySelf);
			btn.gameObject.SetActive (false);
		}
	}

	public void addCallback(int index, string button, UnityAction callback = null)
	{
		// Empty labels and out-of-range indexes are ignored: with three buttons, index 3 returns
		// without any change.
		if (string.IsNullOrEmpty (button) || index < 0 || index > m_Buttons.Length - 1)
			return;

		Button btn = m_Buttons[index];
		btn.gameObject.SetActive (true);
		btn.GetComponentInChildren<Text> ().text = button;
		// With a null callback the button keeps only its close listener.
		if (callback != null) {
			btn.onClick.AddListener (callback);
		}
	}

	private void destroySelf()
	{
		DestroyObject (gameObject);
	}
}
