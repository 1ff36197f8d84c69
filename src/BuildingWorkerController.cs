using System.Collections;
using UnityEngine;

namespace game
{
    public class BuildingWorkerController : MonoBehaviour
    {
        public SpriteRenderer[] workers;
        public float hilightTime = 1f;

        public void HilightWorkers()
        {
            StartCoroutine(Hilight());
        }

        /// <summary>
        /// Workers turn yellow, then white after hilightTime seconds; a second call during that
        /// time overlaps the first.
        /// </summary>
        private IEnumerator Hilight()
        {
            foreach (var worker in workers)
                worker.color = Color.yellow;
            yield return new WaitForSeconds(hilightTime);
            foreach (var worker in workers)
                worker.color = Color.white;
        }
    }
}
