/*
 * Turns the object about its local back axis every frame, scaling the per-second angle by frame
 * time.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour {

	[SerializeField]
	private float m_AnglePerSecond = 360;

	private void Update(){
		transform.Rotate (Vector3.back, m_AnglePerSecond*Time.deltaTime);
	}
}
