// Stand-in for DOTween, written for this project from how its code calls DOTween; not DOTween's code.
// The path component: set up in the scene with its waypoints; its tween moves the object along them.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();   // waypoints, after the object's own position
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;                             // -1: forever
        public bool isLocal;                              // waypoints are local positions
        public bool autoPlay = true;

        public Tween tween;

        void Awake()
        {
            Transform t = transform;
            Tweener path = isLocal
                ? new PathTweener(t, () => t.localPosition, v => t.localPosition = v, wps.ToArray(), duration, PathType.Linear, 10)
                : new PathTweener(t, () => t.position, v => t.position = v, wps.ToArray(), duration, PathType.Linear, 10);
            path.SetEase(easeType).SetLoops(loops);
            if (!autoPlay) path.Pause();
            tween = path;
        }
    }
}
