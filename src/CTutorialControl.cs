using UnityEngine;

namespace game
{
    /// <summary>
    /// The level's tutorial hints; the level hides them when it ends.
    /// </summary>
    public class CTutorialControl : MonoBehaviour
    {
    }
}
