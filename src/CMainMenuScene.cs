/*
 * Main menu button handlers that set GameController.CurrentLevelNumber to pick the map's mode (1
 * for standard, 1001 for the collection) and then switch scenes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class CMainMenuScene : MonoBehaviour
    {
        public Text playerName;

        [SerializeField] private Panel collection_close_panel;

        [SerializeField] private Panel game_mode_panel;

        public void QuitGame()
        {
            Application.Quit();
        }

        public void MoveToMapSceneCollection()
        {
            // The collection map stays closed until level 61 has a medal, unless gameplay cheats
            // are on.
            if (ProfileManager.GetProperty("level61_medal") <= 0 && !GameController.IsGamePlayCheats)
            {
                collection_close_panel.Open();
                return;
            }

            // A value above 1000 makes the map open its collection panel on start when collector
            // mode is on.
            GameController.CurrentLevelNumber = 1001;
            MoveToMapScene();
        }

        public void MoveToMapSceneStandart()
        {
            GameController.CurrentLevelNumber = 1;
            MoveToMapScene();
        }

        public void MoveToMapScene()
        {
            SceneManager.Instance.MoveToScene("MapScene");
        }

        public void MoveToMapSceneCE()
        {
            // Same entry as the collection button, but without the level-61 check.
            GameController.CurrentLevelNumber = 1001;
            SceneManager.Instance.MoveToScene("MapScene");
        }

        public void MoveToAllCartoonScene()
        {
            SceneManager.Instance.MoveToScene("AllCartoon");
        }

        public void MoveToCollectorContentScene()
        {
            SceneManager.Instance.MoveToScene("CollectorsContent");
        }
    }
}
