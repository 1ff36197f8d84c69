using System.Collections.Generic;
using UnityEngine;

namespace Interactable
{
    /// <summary>
    /// An object's states, taken in turn; CurrentState is null past the last.
    /// </summary>
    public class StateController : MonoBehaviour
    {
        public List<State> States = new List<State>();

        protected int stateIndex;

        public State CurrentState
        {
            get { return stateIndex < States.Count ? States[stateIndex] : null; }
        }
    }
}
