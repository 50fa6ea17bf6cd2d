/*
 * Aims the first eye at the mouse each frame, copies its rotation to the second eye, and keeps
 * each eye's first child unrotated in world space.
 */
using EduUtils.Common;
using UnityEngine;

public class Looker : MonoBehaviour
{
    public Transform[] eyes;

    void Update()
    {
        var mousePosition = EDUCam.Instance.attachedCamera.ScreenToWorldPoint(Input.mousePosition);
        mousePosition.z = 0;
        eyes[0].LookAt2D(mousePosition);
        eyes[1].eulerAngles = eyes[0].eulerAngles;
        eyes[0].GetChild(0).transform.eulerAngles = Vector3.zero;
        eyes[1].GetChild(0).transform.eulerAngles = Vector3.zero;
    }
}
