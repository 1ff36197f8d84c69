namespace game
{
    public enum DIFFICULTY_NAMES
    {
        /// <summary>
        /// Stored in the profile as these numbers; 1 is the default.
        /// </summary>
        EASY = 0,
        NORMAL = 1,
        HARD = 2
    }
}
