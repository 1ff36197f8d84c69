/*
 * Fills in the end-of-level panel. The parameterless Show reads elapsed time and medal from
 * CLevelTiming, or from a MajongTimer on the parent when no timing instance exists. It formats the
 * time and passes both values to the other Show, which reveals the earned medal images and keeps
 * the best medal per level in the profile.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class CLevelResult : MonoBehaviour
    {
        public Text title;
        public Text time_text;

        public void Show()
        {
            title.text = TextReplaceController.GetLevelName(GameController.CurrentLevelNumber);

            int time = 0;
            int medal = 0;
            if (CLevelTiming.Instance)
            {
                // Includes externalChangedTime, so time added or given back through
                // ChangeCurentTimer counts in the shown total.
                time = (int)(CLevelTiming.Instance.game_main_timer + CLevelTiming.Instance.externalChangedTime);
                medal = CLevelTiming.Instance.medal;
            }
            else if (transform.parent.GetComponent<Majong.MajongTimer>())
            {
                time = (int)transform.parent.GetComponent<Majong.MajongTimer>().FullTime;
                medal = transform.parent.GetComponent<Majong.MajongTimer>().Medal;
            }
            // Gives minutes and zero-padded seconds, so 125 s becomes "2:05".
            string strTime = string.Format("{0}:{1:00}", time / 60, time % 60); // last parameter is seconds
            string timeText = TextReplaceController.GetTextWithParameter<string>("Time", strTime);
            Show(medal, timeText);
        }

        public void Show(int medal, string time)
        {
            if (CInGameAwards.Instance)
                CInGameAwards.Instance.SaveResults();

            // When no timer is found, medal is 0 here and becomes 1.
            if (medal <= 0) medal = 1;
            gameObject.SetActive(true);

            time_text.text = time;
            Transform medalHolder = transform.Find("medals");
            // Children 3 to 5 of "medals" stand for medals 1 to 3. With medal 2, only child 5 is
            // made fully transparent.
            for (int i = 3; i < 6; i++)
            {
                if (i >= medal + 3)
                {
                    medalHolder.GetChild(i).GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                }
            }
            string medalKey = "level" + GameController.CurrentLevelNumber + "_medal";
            int mark = ProfileManager.GetProperty(medalKey);
            if (medal > mark)
            {
                ProfileManager.SetProperty(medalKey, medal);
            }
            ProfileManager.SaveProfile();
        }
    }
}
