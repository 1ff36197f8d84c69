using UnityEngine;
using UnityEngine.Events;

namespace game
{
    /// <summary>
    /// The settings of the level scene that holds it.
    /// </summary>
    public class CLevelConfig : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it holds the config awakened last and is null before that.
        /// </summary>
        public static CLevelConfig Instance;

        public ResourceList start_resorce = new ResourceList();
        public UnityEvent EndLevelEvent = new UnityEvent();
        public float ExtendFinalLevelTime;
        public string next_cartoon = "";

        public static float Gold_time
        {
            // Read anew each time, for the current level and difficulty.
            get { return CLevelsConfig.Instance.GetGoldTime(GameController.CurrentLevelNumber, ProfileManager.CurrentProfileDifficulty); }
        }

        void Awake()
        {
            Instance = this;
        }
    }
}
