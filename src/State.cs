using System;
using System.Collections.Generic;
using game;

namespace Interactable
{
    /// <summary>
    /// A stage of an interactable object: what it costs, the heroes it needs and what it gives.
    /// </summary>
    [Serializable]
    public class State
    {
        public string StateName;
        public ResourceList Price = new ResourceList();
        public List<RequiredWorker> RequiredWorkers = new List<RequiredWorker>();
        public Income Incom = new Income();
    }
}
