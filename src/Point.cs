using System.Collections.Generic;
using UnityEngine;

namespace Interactable
{
    /// <summary>
    /// A point of a road and the objects standing on it; blocked while one of them is dangerous.
    /// </summary>
    public class Point : MonoBehaviour
    {
        public List<InteractableObject> objects = new List<InteractableObject>();
        public bool IsBlocked;
    }
}
