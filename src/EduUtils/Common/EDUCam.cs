using UnityEngine;

namespace EduUtils.Common
{
    /// <summary>
    /// Sits on the scene's camera object and makes that camera reachable from anywhere through
    /// <c>EDUCam.Instance.attachedCamera</c>.
    /// </summary>
    public class EDUCam : MonoBehaviour
    {
        public static EDUCam Instance { get; private set; }

        private Camera _attachedCamera;

        /// <summary>The Camera component on the same object.</summary>
        public Camera attachedCamera
        {
            get
            {
                if (_attachedCamera == null)
                {
                    _attachedCamera = GetComponent<Camera>();
                }

                return _attachedCamera;
            }
        }

        /// <summary>The camera EDUCam sits on, else Camera.main (null when there is neither).</summary>
        internal static Camera SceneCamera
        {
            get
            {
                Camera cam = Instance != null ? Instance.attachedCamera : null;
                return cam != null ? cam : Camera.main;
            }
        }

        private void Awake()
        {
            Instance = this;
            _attachedCamera = GetComponent<Camera>();
        }
    }
}
