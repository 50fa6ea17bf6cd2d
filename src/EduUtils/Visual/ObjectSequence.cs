using UnityEngine;

namespace EduUtils.Visual
{
    /// <summary>
    /// An object whose direct children are frames: exactly one frame, the current child, is active
    /// and the others are hidden. The frames are the children the object has when it first wakes
    /// up (or is first asked), so objects parented to it later (outlines, highlights) are not
    /// frames.
    /// </summary>
    public class ObjectSequence : MonoBehaviour
    {
        public delegate void CurrentChildChangedDelegate(ObjectSequence objectSequence, uint index);

        /// <summary>Raised when another frame becomes the current one.</summary>
        public event CurrentChildChangedDelegate CurrentChildChanged;

        [SerializeField] private int currentChildIndex;

        private GameObject[] _children;

        /// <summary>The frames, in sibling order.</summary>
        public GameObject[] children
        {
            get
            {
                if (_children == null || _children.Length == 0)
                {
                    _children = new GameObject[transform.childCount];
                    for (int i = 0; i < _children.Length; i++)
                    {
                        _children[i] = transform.GetChild(i).gameObject;
                    }
                }

                return _children;
            }
        }

        public uint CurrentChildIndex => (uint)currentChildIndex;

        public GameObject CurrentChild => children[currentChildIndex];

        private void Awake()
        {
            ShowCurrentChild();
        }

        /// <summary>Makes the frame at index the only active one.</summary>
        public void setCurrentChildIndex(int index)
        {
            if (index < 0 || index >= children.Length)
            {
                throw new System.ArgumentOutOfRangeException(nameof(index), index,
                    name + " has " + children.Length + " frames");
            }

            bool changed = index != currentChildIndex;
            currentChildIndex = index;
            ShowCurrentChild();
            if (changed)
            {
                CurrentChildChanged?.Invoke(this, (uint)index);
            }
        }

        /// <summary>Shows a frame picked at random.</summary>
        public void setRandomCurrentChildIndex()
        {
            setCurrentChildIndex(UnityEngine.Random.Range(0, children.Length));
        }

        private void ShowCurrentChild()
        {
            GameObject[] frames = children;
            for (int i = 0; i < frames.Length; i++)
            {
                if (frames[i] != null)
                {
                    frames[i].SetActive(i == currentChildIndex);
                }
            }
        }
    }
}
