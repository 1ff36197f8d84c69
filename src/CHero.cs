using GameData;
using UnityEngine;

namespace game
{
    public class CHero : MonoBehaviour
    {
        /// <summary>
        /// The level scene gives its hero E_HERO_BIG.
        /// </summary>
        public E_PEOPLE_TYPE hero_type;
    }
}
