using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// The game's texts, read from StreamingAssets/Texts.txt ("key=text" lines; "\n" stands for a
    /// line break) when it wakes. A key without a text gives the key itself.
    /// </summary>
    public class TextReplaceController : MonoBehaviour
    {
        private static Dictionary<string, string> texts = new Dictionary<string, string>();

        private static TextReplaceController instance;

        public static bool IsInstance
        {
            get { return instance != null; }
        }

        void Awake()
        {
            if (IsInstance)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
            texts = CommonIncludes.ReadKeyValues(Application.streamingAssetsPath + "/Texts.txt")
                .ToDictionary(t => t.Key, t => t.Value.Replace("\\n", "\n"));
        }

        private static string GetText(string key)
        {
            return texts.TryGetValue(key, out var text) ? text : key;
        }

        public static string GetLevelName(int level)
        {
            return GetTextThroughParameter("Level", level);
        }

        public static string GetTextWithParameter<T>(string key, T value)
        {
            return string.Format(GetText(key), value);
        }

        public static string GetTextThroughParameter<T>(string key, T value)
        {
            return GetText(key + value);
        }

        public static void SetPanelParametr(GameObject panel)
        {
            // Each Text of the panel shows the text whose key is its object's name.
            foreach (var text in panel.GetComponentsInChildren<Text>(true))
                text.text = GetText(text.name);
        }
    }
}
