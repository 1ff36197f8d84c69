using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class CImageHolder : MonoBehaviour
    {
        public Sprite[] sprites;

        public void RandomSprite()
        {
            // Integer Range excludes the maximum, so every index is valid; an empty array throws.
            GetComponent<Image>().sprite = sprites[Random.Range(0, sprites.Length)];
        }
    }
}
