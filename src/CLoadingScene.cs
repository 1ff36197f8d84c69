/*
 * Loading screen that survives the scene switch. It animates a progress bar toward the loader's
 * reported progress, then activates the next scene and removes itself half a second later in real
 * time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace game
{
    public class CLoadingScene : MonoBehaviour
    {
        public Image progress;
        public Sprite HeroineSprite;
        public Image Photo;
        public Text Name;
        public Text QuoteText;
        public float max_timer = 3f;

        private float amountSpeed = 1f;

        void Start()
        {
            // Matches both "Level" and "level" in the next scene's name.
            bool isLevel = SceneManager.Instance.next_scene.Contains("evel");
            ChooseCurentImage(isLevel);

            // The bar advances by scaled deltaTime, so a paused time scale would stall it.
            Time.timeScale = 1f;
            StartCoroutine(Load(false));
        }

        private IEnumerator Load(bool isLevel)
        {
            DontDestroyOnLoad(gameObject);
            progress.transform.GetChild(0).gameObject.SetActive(false);
            SceneManager.Instance.StartLoading();
            // Starting 0.2 s back keeps the elapsed time above zero in the division below.
            float startTime = Time.time - 0.2f;
            progress.fillAmount = 0;
            while (progress.fillAmount < 1)
            {
                yield return null;
                // The rate is progress per elapsed second: 0.5 after 1.2 s gives about 0.42 per
                // second, so the bar moves at the loader's average pace.
                amountSpeed = SceneManager.Instance.GetLoadProgress() / (Time.time - startTime);
                progress.fillAmount += amountSpeed * Time.deltaTime;
            }
            progress.fillAmount = 1;
            if (isLevel)
            {
                progress.transform.GetChild(0).gameObject.SetActive(true);
                while (!Input.anyKey) yield return null;
            }
            SceneManager.Instance.ActivateScene();
            yield return new WaitForSecondsRealtime(0.5f);
            Destroy(gameObject);
        }

        private void ChooseCurentImage(bool isLevel)
        {
            Photo.GetComponent<CImageHolder>().RandomSprite();

            if (isLevel)
            {
                transform.Find("Line").gameObject.SetActive(false);
                Name.text = TextReplaceController.GetLevelName(GameController.CurrentLevelNumber);
                QuoteText.text = TextReplaceController.GetTextThroughParameter<int>("ToLevelString", GameController.CurrentLevelNumber);
            }
            else
            {
                Name.transform.parent.gameObject.SetActive(false);
            }
        }
    }
}
