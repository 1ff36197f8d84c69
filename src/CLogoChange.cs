/*
 * Swaps in Logos/logo.png from StreamingAssets when that file exists and sizes it at half its
 * native dimensions, so 400x200 becomes 200x100.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

namespace game
{
    public class CLogoChange : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {
            LoadLogoSprite();
        }

        void LoadLogoSprite()
        {
            var path = Application.streamingAssetsPath + "/Logos/logo.png";
            if (File.Exists(path))
            {
                var image = GetComponent<Image>();
                image.sprite = CommonIncludes.LoadNewSprite(path, 100f, false);
                image.SetNativeSize();
                image.rectTransform.sizeDelta /= 2;
            }
        }
    }
}
