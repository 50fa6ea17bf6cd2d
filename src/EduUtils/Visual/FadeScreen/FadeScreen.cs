using EduUtils.Common;
using UnityEngine;

namespace EduUtils.Visual.FadeScreen
{
    /// <summary>
    /// A black sprite over the whole camera view, on a given sorting layer, that fades in and out.
    /// FadeInOut fades in, raises FadeEvent(VISIBLE) once the screen is fully covered, holds, fades
    /// out and raises FadeEvent(INVISIBLE) once it is clear again. A screen created VISIBLE starts
    /// covered and clears by itself (raising only INVISIBLE when clear).
    /// </summary>
    public class FadeScreen : MonoBehaviour
    {
        public delegate void FadeEventDelegate(FadeScreen target, FadeState state);

        /// <summary>Raised when the screen is fully covered (VISIBLE) and when it is clear again (INVISIBLE).</summary>
        public event FadeEventDelegate FadeEvent;

        /// <summary>Seconds a screen created VISIBLE takes to clear.</summary>
        private const float StartClearTime = 0.7f;

        private enum Phase
        {
            Idle,
            FadingIn,
            Holding,
            FadingOut
        }

        private SpriteRenderer _renderer;
        private Phase _phase = Phase.Idle;
        private float _alpha;
        private float _fadeTime;
        private float _holdTime;
        private float _held;

        /// <summary>
        /// Makes a fade screen drawn on top of the given sorting layer, covered (VISIBLE, then it
        /// clears) or clear (INVISIBLE).
        /// </summary>
        public static FadeScreen CreateFadeScreen(FadeState state, string sortingLayer)
        {
            var go = new GameObject("FadeScreen");
            var renderer = go.AddComponent<SpriteRenderer>();
            renderer.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 1f);
            renderer.sortingLayerName = sortingLayer;
            renderer.sortingOrder = short.MaxValue;

            var screen = go.AddComponent<FadeScreen>();
            screen._renderer = renderer;
            if (state == FadeState.INVISIBLE)
            {
                screen.SetAlpha(0f);
            }
            else
            {
                screen.SetAlpha(1f);
                screen._fadeTime = StartClearTime;
                screen._phase = Phase.FadingOut;
            }

            screen.FitToCamera();
            return screen;
        }

        /// <summary>
        /// Fades in over fadeTime, stays covered for holdTime, then fades out over fadeTime.
        /// </summary>
        public void FadeInOut(float fadeTime, float holdTime)
        {
            _fadeTime = fadeTime;
            _holdTime = holdTime;
            _held = 0f;
            _phase = Phase.FadingIn;
        }

        private void Update()
        {
            FitToCamera();
            switch (_phase)
            {
                case Phase.FadingIn:
                    SetAlpha(_fadeTime > 0f ? _alpha + Time.deltaTime / _fadeTime : 1f);
                    if (_alpha >= 1f)
                    {
                        _phase = Phase.Holding;
                        FadeEvent?.Invoke(this, FadeState.VISIBLE);
                    }

                    break;
                case Phase.Holding:
                    _held += Time.deltaTime;
                    if (_held >= _holdTime)
                    {
                        _phase = Phase.FadingOut;
                    }

                    break;
                case Phase.FadingOut:
                    SetAlpha(_fadeTime > 0f ? _alpha - Time.deltaTime / _fadeTime : 0f);
                    if (_alpha <= 0f)
                    {
                        _phase = Phase.Idle;
                        FadeEvent?.Invoke(this, FadeState.INVISIBLE);
                    }

                    break;
            }
        }

        private void SetAlpha(float alpha)
        {
            _alpha = Mathf.Clamp01(alpha);
            _renderer.color = new Color(0f, 0f, 0f, _alpha);
        }

        /// <summary>Centres the cover on the camera and scales it to the camera's view.</summary>
        private void FitToCamera()
        {
            Camera cam = EDUCam.SceneCamera;
            if (cam == null)
            {
                return;
            }

            Vector3 camPosition = cam.transform.position;
            transform.position = new Vector3(camPosition.x, camPosition.y, 0f);
            float height = cam.orthographicSize * 2f;
            transform.localScale = new Vector3(height * cam.aspect, height, 1f);
        }
    }
}
