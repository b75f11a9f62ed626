/*
 * Purchase button for "com.unlock.level": a press with no earlier purchase asks CustomPurchaser to
 * unlock the level, and a successful result wins the level through the scene's GameplayCanvas.
 */
using WeldeLix;
using EpicBattle;
using UnityEngine.Events;

public class UnlockLevelBtn : CustomIAPButton {

	#region implemented abstract members of CustomIAPButton

	protected override void OnValidate ()
	{
		base.OnValidate ();
		// Product id set whenever the editor validates this component.
		m_ProductID = "com.unlock.level";
	}

	protected override void Start ()
	{
		base.Start ();
		gameObject.SetActive (true);
	}

	protected override void Reset (int level=0)
	{
	}

	protected override void Disable ()
	{
	}

	protected override void StopAnimation ()
	{
	}

	protected override void StartAnimation ()
	{
	}
	#endregion

	protected override void OnBtn ()
	{
		if (m_HasPurchased)
			return;

		CustomPurchaser.Instance.UnlockLevel ((heroID, success) =>
		{
			if (success)
			{
				handleSuccessCase ();
			}
		});
	}

	void handleSuccessCase ()
	{
		GameplayCanvas.FindObjectOfType<GameplayCanvas> ().WinLevel ();
	}
}
