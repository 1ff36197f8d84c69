using System;
using game;

namespace Interactable
{
    [Serializable]
    public class Income
    {
        /// <summary>
        /// Starts as an empty list, not null.
        /// </summary>
        public ResourceList Resources = new ResourceList();
    }
}
