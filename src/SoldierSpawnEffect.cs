/*
 * Activates a spawn effect and stores a callback; onCompleteAnimation later destroys the effect
 * object and then invokes that callback.
 */
using UnityEngine;
using UnityEngine.Events;

public class SoldierSpawnEffect : MonoBehaviour
{
	private UnityAction _completeCallback;

	public void showEffect(UnityAction completeCallback)
	{
		_completeCallback = completeCallback;
		gameObject.SetActive(true);
	}

	public void onCompleteAnimation()
	{
		DestroyObject(gameObject);

		if (_completeCallback != null)
		{
			_completeCallback();
		}
	}
}
