/*
 * Turns this object each frame to face the mouse cursor. It converts the cursor to a flat world
 * point with the chosen camera, and skips the frame with a warning when no camera is available.
 */
using UnityEngine;

public class BagController : MonoBehaviour
{
    [SerializeField] private Camera overrideCamera = null;
    /// <summary>
    /// An assigned overrideCamera wins; otherwise the EDUCam instance's camera is used, or null
    /// when no instance exists.
    /// </summary>
    private Camera MainCamera => !overrideCamera ? EduUtils.Common.EDUCam.Instance?.attachedCamera : overrideCamera;

    private void Update()
    {
        if (TryGetMouseWorldPosition(out var mousePosition))
        {
            RotateToward(mousePosition);
        }
    }

    private bool TryGetMouseWorldPosition(out Vector3 worldPosition)
    {
        worldPosition = Vector3.zero;
        if (!MainCamera)
        {
            Debug.LogWarning("Main camera not found or not assigned.");
            return false;
        }

        worldPosition = MainCamera.ScreenToWorldPoint(Input.mousePosition);
        worldPosition.z = 0f; // Ensure z is zero for 2D
        return true;
    }

    private void RotateToward(Vector3 targetPosition)
    {
        this.transform.LookAt2D(targetPosition);
    }
}
