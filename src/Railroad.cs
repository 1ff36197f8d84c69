using Interactable;
using UnityEngine;

namespace game
{
    /// <summary>
    /// A railroad's wagon; it stands at the railroad's start point when the level starts.
    /// </summary>
    public class Railroad : MonoBehaviour
    {
        public Point start;

        public void OnLevelStart()
        {
            transform.position = start.transform.position;
        }
    }
}
