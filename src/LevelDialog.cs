using UnityEngine;

namespace GameData
{
    /// <summary>
    /// The phrases of a level's dialog, loaded from Resources (Dialogs/ at the start, DialogsEnd/
    /// at the end).
    /// </summary>
    public class LevelDialog : ScriptableObject
    {
        public string[] phrases = new string[0];
    }
}
