using System.Collections;
using UnityEngine;

namespace game
{
    /// <summary>
    /// An icon shown over an object for a moment, then removed.
    /// </summary>
    public class IconController : MonoBehaviour
    {
        public float showTime = 2f;

        IEnumerator Start()
        {
            yield return new WaitForSeconds(showTime);
            Destroy(gameObject);
        }
    }
}
