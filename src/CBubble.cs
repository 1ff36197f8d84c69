using UnityEngine;

namespace game
{
    public class CBubble : MonoBehaviour
    {
        public GameObject bubble;

        public void HideBubble()
        {
            // Throws if bubble is unset.
            bubble.SetActive(false);
        }
    }
}
