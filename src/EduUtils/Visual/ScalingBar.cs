using UnityEngine;

namespace EduUtils.Visual
{
    /// <summary>
    /// A bar that shows a percentage by its scale: at 100 the bar has the scale it was set up with,
    /// at 0 it is flat. Only the x axis is scaled, or y when <c>vertical</c> is set. The value
    /// itself is not clamped; the shown scale stays between 0 and full.
    /// </summary>
    public class ScalingBar : MonoBehaviour
    {
        [SerializeField] private float _precentage;
        [SerializeField] private bool vertical;

        private Vector3 _fullScale;
        private bool _hasFullScale;

        public float precentage
        {
            get => _precentage;
            set
            {
                _precentage = value;
                ApplyScale();
            }
        }

        private void Awake()
        {
            ApplyScale();
        }

        private void ApplyScale()
        {
            if (!_hasFullScale)
            {
                _fullScale = transform.localScale;
                _hasFullScale = true;
            }

            float fraction = Mathf.Clamp01(_precentage / 100f);
            Vector3 scale = _fullScale;
            if (vertical)
            {
                scale.y = _fullScale.y * fraction;
            }
            else
            {
                scale.x = _fullScale.x * fraction;
            }

            transform.localScale = scale;
        }
    }
}
