using game;
using UnityEngine;

namespace Majong
{
    /// <summary>
    /// The clock of a level without medal timers: the seconds played until the level ends, and
    /// the medals for them (the level's gold time for three, 80 s more for two, 60 s more for one).
    /// </summary>
    public class MajongTimer : MonoBehaviour
    {
        public float FullTime { get; private set; }

        public int Medal
        {
            get
            {
                var gold = CLevelConfig.Gold_time;
                return FullTime <= gold ? 3 : FullTime <= gold + 80 ? 2 : FullTime <= gold + 140 ? 1 : 0;
            }
        }

        void Update()
        {
            if (!CLevelController.Instance.IsUIPanelVisible())
                FullTime += Time.deltaTime;
        }
    }
}
