using UnityEngine;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// A bar that empties over its time, from full to nothing.
    /// </summary>
    public class CTimeBar : MonoBehaviour
    {
        public float time = 60f;

        private Image image;
        private float timeLeft;

        protected void Start()
        {
            image = GetComponent<Image>();
            timeLeft = time;
            SetImageFilling(1f);
        }

        void Update()
        {
            timeLeft = Mathf.Max(timeLeft - Time.deltaTime, 0);
            SetImageFilling(timeLeft / time);
        }

        protected virtual void SetImageFilling(float f)
        {
            image.fillAmount = f;
        }
    }
}
