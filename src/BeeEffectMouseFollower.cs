using UnityEngine;
using EduUtils.Common;
using EduUtils.Visual;

public class BeeEffectMouseFollower : MonoBehaviour {


	// Update is called once per frame
	void Update () {
		// Follows the cursor on the z = 0 plane every frame.
		Vector3 pos = EDUCam.Instance.attachedCamera.ScreenToWorldPoint(Input.mousePosition);
		pos.z = 0f;
		this.transform.position = pos;
	}
}
