/*
 * Opens and closes a panel by activating its object; subclasses may extend Close.
 */
using UnityEngine;

namespace game
{
    public class Panel : MonoBehaviour
    {
        public void Open()
        {
            gameObject.SetActive(true);
        }

        public virtual void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
