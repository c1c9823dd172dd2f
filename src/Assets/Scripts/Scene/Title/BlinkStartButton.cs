/*
 * While fading, Update sets the sprite's alpha to |cos(π·t/blink_time)|, which gives one full
 * opaque-clear-opaque cycle per blink_time. StartFading restarts the cycle at full opacity, and
 * StopFading leaves the sprite fully opaque.
 */
using UnityEngine;

namespace Scene.Title
{
    // スタートボタン表示の点滅: スプライトのアルファを 1 -> 0 -> 1 と繰り返す.
    public class BlinkStartButton : MonoBehaviour
    {
        [SerializeField]
        private float blink_time = 1.0f;

        private tk2dBaseSprite sprite;

        private float fade_time;

        private bool fading;

        private void Awake()
        {
            sprite = GetComponent<tk2dBaseSprite>();
        }

        public void StartFading()
        {
            fade_time = 0.0f;
            fading = true;
        }

        public void StopFading()
        {
            fading = false;
            SetAlpha(1.0f);
        }

        private void Update()
        {
            if (!fading)
            {
                return;
            }
            fade_time += Time.deltaTime;
            // Example with blink_time 1.0: t = 0.25 gives alpha 0.71, t = 0.5 gives 0, and t = 1.0
            // gives 1 again.
            SetAlpha(Mathf.Abs(Mathf.Cos(fade_time * Mathf.PI / blink_time)));
        }

        private void SetAlpha(float alpha)
        {
            Color color = sprite.color;
            color.a = alpha;
            sprite.color = color;
        }
    }
}
