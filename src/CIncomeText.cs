using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class CIncomeText : MonoBehaviour
    {
        public float riseTime = 1f;

        public IEnumerator show(string text, Sprite sprite, Vector3 pos)
        {
            GetComponentInChildren<Text>().text = text;
            GetComponentInChildren<Image>().sprite = sprite;
            transform.position = pos;
            // Rises one unit per second for riseTime seconds, then destroys itself; it runs only
            // when started as a coroutine.
            for (float t = 0; t < riseTime; t += Time.deltaTime)
            {
                transform.position += Vector3.up * Time.deltaTime;
                yield return null;
            }
            Destroy(gameObject);
        }
    }
}
