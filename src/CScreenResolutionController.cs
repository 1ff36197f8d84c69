/*
 * Works out the game's screen size at startup and keeps fullscreen and windowed mode in line with
 * the saved preference. It first shrinks to a small window and polls until the monitor resolution
 * is reported, clamps that between 4:3 and 16:9 for fullscreen, and derives a 16:9 window that
 * fits the monitor. After that, LateUpdate follows changes of Screen.fullScreen, saves them and
 * reapplies the matching mode, while Unity's stored fullscreen flag is repeatedly written as 0.
 */
using System.Collections;
using UnityEngine;

namespace game
{
  public class CScreenResolutionController : MonoBehaviour
  {
    private readonly string fullScreenKey = "FullScreen";
    public static CScreenResolutionController Instance;

    public GameObject WarningPanelPrefab;
    private GameObject WarningPanel;

    private bool IsCurentFullScreen;

    Resolution fullScreenResolution;
    Resolution lowResolution;
    /// <summary>
    /// Set when the derived window would be under 500 pixels high. Windowed requests then show the
    /// warning and stay fullscreen.
    /// </summary>
    bool isFailWindowed = false;

    bool isInitialized = false;
    private void Awake()
    {
      if (Instance == null) //если такогго объекта не существует
      {
        DontDestroyOnLoad(gameObject);//не уничтожать данный объект при переходах между сценами
        Instance = this;//задать статическую ссылку на объект
      }
      else if (Instance != this) //если объект уже существует
        Destroy(gameObject);//уничтожить
    }

    public bool IsFailWindowed { get { return isFailWindowed; } }

    void Start()
    {
      // The saved preference defaults to fullscreen when none is stored.
      bool bFS = ProfileManager.GetString(fullScreenKey, "1") == "1";
      StartCoroutine(CheckWindowHeght(bFS));
    }

    void SetFullScreen()
    {
      PlayerPrefs.SetInt("UnitySelectMonitor", 0);
      Screen.SetResolution(fullScreenResolution.width, fullScreenResolution.height, true);
      StartCoroutine(PlayerPrefsSetFullscreenToFalse());
      Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void SetWindowMode()
    {
      if (isFailWindowed)
      {
        ShowWarningPanel();
        SetFullScreen();
        return;
      }
      PlayerPrefs.SetInt("UnitySelectMonitor", 0);
      Screen.SetResolution(lowResolution.width, lowResolution.height, false);
      Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    void ShowWarningPanel()
    {
      // The panel is created on first use and reactivated on later calls.
      if (WarningPanel == null)
      {
        WarningPanel = Instantiate(WarningPanelPrefab);
        WarningPanel.GetComponent<Canvas>().worldCamera = Camera.main;
        TextReplaceController.SetPanelParametr(WarningPanel);
        return;
      }
      WarningPanel.SetActive(true);
    }

    IEnumerator CheckWindowHeght(bool FS)
    {
      PlayerPrefs.SetInt("UnitySelectMonitor", 0);
      fullScreenResolution = new Resolution() { width = 320, height = 240 };
      Screen.SetResolution(320, 240, false);
      Debug.Log("SetResolution 320X240 windowed");

      // Polls for at most 128 rounds, checking once at end of frame and once on the next frame. It
      // keeps the widest resolution reported and stops once that width exceeds 320.
      for (int attempts = 0;
	  attempts < 128 && fullScreenResolution.width <= 320;
          attempts++)
      {
	yield return new WaitForEndOfFrame();
	if (fullScreenResolution.width < Screen.currentResolution.width)
	  fullScreenResolution = Screen.currentResolution;

	yield return null;
	if (fullScreenResolution.width < Screen.currentResolution.width)
	  fullScreenResolution = Screen.currentResolution;
      }

      if (fullScreenResolution.width < 100 || fullScreenResolution.height < 100) {
	  Debug.Log("Lowest resolution:" + fullScreenResolution.width + "X" + fullScreenResolution.height);
	  Application.Quit();
      }
      // Monitors narrower than 4:3 get a lower height: for 1280x1024, 1280*3 < 1024*4, so the
      // height becomes 960. Monitors wider than 16:9 get a narrower width: 2560x1080 becomes
      // 1920x1080.
      if (fullScreenResolution.width * 3 < fullScreenResolution.height * 4) {
	  Debug.Log("Bad monitor (< 4/3):" + fullScreenResolution.width + "X" + fullScreenResolution.height);
	  fullScreenResolution.height = fullScreenResolution.width * 3 / 4;
      }
      if (fullScreenResolution.width * 9 > fullScreenResolution.height * 16) {
	  fullScreenResolution.width = fullScreenResolution.height * 16 / 9;
      }

      // The window is 16h by 9h, where h is the smaller of height/12 and width/18. 1920x1080 gives
      // h = 90 and a 1440x810 window, while 1024x600 gives h = 50 and a window 450 high, which
      // sets isFailWindowed.
      int h = Screen.currentResolution.height / 12;
      int w = Screen.currentResolution.width / 18;
      h = Mathf.Min(h, w);
      lowResolution = new Resolution() { height = h * 9, width = h * 16 };
      if (lowResolution.height < 500)
      {
        Debug.Log("Small monitor for windowed:" + lowResolution.width + "X" + lowResolution.height);
        isFailWindowed = true;
      }

      if (FS)
	  SetFullScreen();
      else
	  SetWindowMode();

      isInitialized = true;
    }

    void OnDestroy()
    {
      // set windowed
      PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", 0);
    }

    void OnApplicationQuit()
    {
      // set windowed
      PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", 0);
    }

    /// <summary>
    /// Waits one frame after the switch to fullscreen, then writes 0 to the same key that OnDestroy
    /// and OnApplicationQuit write.
    /// </summary>
    IEnumerator PlayerPrefsSetFullscreenToFalse()
    {
      yield return null;
      PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", 0);
    }

    void LateUpdate()
    {
      if (!isInitialized)
        return;
      // Reacts to any change of Screen.fullScreen, including the switch made by the startup
      // coroutine, and saves the new mode to the profile before reapplying it.
      if (Screen.fullScreen != IsCurentFullScreen)
      {
        IsCurentFullScreen = !IsCurentFullScreen;
	ProfileManager.SetString(fullScreenKey, IsCurentFullScreen ? "1" : "0");
        if (IsCurentFullScreen)
        {
          SetFullScreen();
        }
        else
        {
          SetWindowMode();
        }
      }
    }
  }

}
