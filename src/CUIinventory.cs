using UnityEngine;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// The level's items that are not base resources. Each has a child named after its sprite,
    /// whose Text shows the count; it shows while the count is above zero.
    /// </summary>
    public class CUIinventory : MonoBehaviour
    {
        private static CUIinventory instance;
        private readonly ResourceList items = new ResourceList();

        void Awake()
        {
            instance = this;
        }

        public static void ChangeInventoryObject(Sprite sprite, int change)
        {
            instance.items.AddResource(sprite, change);
            var slot = instance.transform.Find(sprite.name);
            slot.gameObject.SetActive(instance.items[sprite] > 0);
            slot.GetComponent<Text>().text = instance.items[sprite].ToString();
        }
    }
}
