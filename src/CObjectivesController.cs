using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// The level's objectives: so many objects of a name in a state (an empty state name means
    /// past their last state). Shown in its Text; the level is complete once all are met.
    /// </summary>
    public class CObjectivesController : MonoBehaviour
    {
        [Serializable]
        public class Objective
        {
            public string objectName;
            public string stateName;
            public int count;
        }

        public List<Objective> objectives = new List<Objective>();

        void Start()
        {
            Recount();
        }

        public void UpdateReadyInfo(string objectName)
        {
            if (Recount())
                CLevelController.Instance.SetLevelComplete();
        }

        private bool Recount()
        {
            var lines = new List<string>();
            var met = 0;
            foreach (var objective in objectives)
            {
                var count = CLevelController.Instance.GetObjectCount(objective.objectName, objective.stateName);
                if (count >= objective.count)
                    met++;
                lines.Add(string.Format("{0}: {1}/{2}", objective.objectName, Math.Min(count, objective.count), objective.count));
            }
            GetComponent<Text>().text = string.Join("\n", lines);
            return met == objectives.Count;
        }
    }
}
