/*
 * Tracks level time and a countdown that takes the medal from 3 down to 0. On each enabled frame,
 * Update adds frame time to game_main_timer and, outside relax mode, to gameCurrentTimer, which
 * drains the current medal's fill image. When that image runs out, the medal drops by one and the
 * countdown restarts for the next lower medal. StopTimer freezes only this countdown.
 * ChangeCurentTimer shifts it from outside, and Instance exposes the enabled component to the
 * result panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace game
{
    public class CLevelTiming : MonoBehaviour
    {
        public float game_main_timer { get; private set; }

        private float gameCurrentTimer;
        public Image[] medalImages;
        public Image freezeImage;
        public Animator snowParticle;

        private float[] timers = new float[3];

        public Animator[] medalAnimator;
        public float externalChangedTime { get; private set; }
        public int medal { get; private set; }
        public static CLevelTiming Instance { get; private set; }
        private bool isRelaxMode;

        public AudioClip Timeout;
        private AudioSource audioSource;

        void OnEnable()
        {
            Instance = this;
        }

        void OnDisable()
        {
            Instance = null;
        }

        void Start()
        {
            medal = 3;
            audioSource = gameObject.AddComponent<AudioSource>();
            externalChangedTime = 0f;
            // Indexed by medal-1: the third medal uses CLevelConfig.Gold_time, the second uses 80
            // s and the first uses 60 s.
            timers = new float[] { 60f, 80f, CLevelConfig.Gold_time };

            isRelaxMode = ProfileManager.CurrentProfileDifficulty == DIFFICULTY_NAMES.EASY;
            StartCoroutine(DelayedStart());
            // In easy difficulty no medal countdown runs and every child object is hidden.
            if (!isRelaxMode) return;

            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        IEnumerator DelayedStart()
        {
            // Disabling fires OnDisable, so Instance stays null until the first left click after
            // two frames with a running time scale.
            enabled = false;
            yield return null;
            yield return null;
            while (Time.timeScale <= 0 || !Input.GetMouseButtonDown(0)) yield return null;

            enabled = true;
        }

        public void StopTimer()
        {
            isRelaxMode = true;
        }

        void Update()
        {
            game_main_timer += Time.deltaTime;
            if (isRelaxMode) return;

            gameCurrentTimer += Time.deltaTime;
            int medalIndex = medal - 1;
            if (medalIndex < 0) return;
            float timer = timers[medalIndex];
            // This is the remaining fraction: with timer 60 and 15 s elapsed it gives 0.75.
            // fillAmount is only ever lowered.
            float alpha = (timer - gameCurrentTimer) / timer;
            if (medalImages[medalIndex].fillAmount > alpha)
                medalImages[medalIndex].fillAmount = alpha;
            if (alpha > 0) return;

            if (Timeout != null)
                SoundManager.StartSound(this, audioSource, Timeout, 0f);
            medalImages[medalIndex].gameObject.SetActive(false);
            if (medalAnimator[medalIndex])
                medalAnimator[medalIndex].enabled = true;
            // After the last medal is lost, medal is 0 and the index check above stops the
            // countdown.
            medal--;
            gameCurrentTimer = 0f;
        }

        public void ChangeCurentTimer(float delta)
        {
            gameCurrentTimer += delta;
            externalChangedTime += delta;

            // A negative delta gives time back and triggers a 10 s freeze overlay.
            if (delta < 0)
                StartCoroutine(setFreezePause(10f));
        }

        public IEnumerator setFreezePause(float delta)
        {
            Color _color = freezeImage.color;
            snowParticle.SetBool("isWorking", true);
            for (float f = 0f; f <= 1f; f += Time.deltaTime)
            {
                _color.a = f;
                freezeImage.color = _color;
                yield return null;
            }

            // Each fade lasts about one second of frame time, so the whole effect takes roughly
            // delta seconds.
            yield return new WaitForSeconds(delta - 2f);
            snowParticle.SetBool("isWorking", false);
            for (float f = 1f; f >= 0f; f -= Time.deltaTime)
            {
                _color.a = f;
                freezeImage.color = _color;
                yield return null;
            }
        }
    }
}
