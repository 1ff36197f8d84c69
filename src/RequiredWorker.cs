using System;
using GameData;

namespace Interactable
{
    /// <summary>
    /// A hero that a state needs, and the animation that it plays there.
    /// </summary>
    [Serializable]
    public class RequiredWorker
    {
        public E_PEOPLE_TYPE workerType;
        public string Animation;
    }
}
