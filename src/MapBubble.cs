/*
 * Moves the bubble to a position, writes the text into its first Text (inactive ones included),
 * then shows it; Hide deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class MapBubble : MonoBehaviour
    {
        public void Show(Vector3 position, string text)
        {
            transform.position = position;
            GetComponentInChildren<Text>(true).text = text;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
