using GameData;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// Shows a level dialog one phrase at a time. The game is paused while it runs; when it ends,
    /// or when there is none, time runs again.
    /// </summary>
    public class CDialog : MonoBehaviour
    {
        public GameObject panel;
        public Text phraseText;

        private LevelDialog dialog;
        private int index;

        public bool IsActive { get; private set; }

        public void MainStart(LevelDialog levelDialog)
        {
            dialog = levelDialog;
            index = -1;
            Next();
        }

        public void Next()
        {
            index++;
            IsActive = dialog != null && index < dialog.phrases.Length;
            panel.SetActive(IsActive);
            Time.timeScale = IsActive ? 0 : 1;
            if (IsActive)
                phraseText.text = dialog.phrases[index];
        }
    }
}
