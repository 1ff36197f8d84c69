using System.Linq;
using GameData;
using Interactable;
using UnityEngine;

namespace game
{
    /// <summary>
    /// The level's heroes and the castle's door, taken when the level starts, and which road
    /// points are blocked by dangerous objects.
    /// </summary>
    public static class CUnitController
    {
        private static CHero[] heroes = new CHero[0];

        public static Vector3 DoorPosition { get; private set; }

        public static void LevelStart()
        {
            heroes = Object.FindObjectsOfType<CHero>();
            var castle = GameObject.Find("castle");
            var door = castle ? castle.transform.Find("door") : null;
            DoorPosition = door ? door.position : Vector3.zero;
        }

        public static CHero GetHero(E_PEOPLE_TYPE type)
        {
            return heroes.FirstOrDefault(hero => hero && hero.hero_type == type);
        }

        public static void OnChangeRoadDanger()
        {
            foreach (var point in Object.FindObjectsOfType<Point>())
                point.IsBlocked = point.objects.Exists(o => o.DangerWeight > 0);
        }
    }
}
