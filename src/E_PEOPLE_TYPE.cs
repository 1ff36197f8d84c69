namespace GameData
{
    public enum E_PEOPLE_TYPE
    {
        /// <summary>
        /// Only E_WORKER is numbered; the others follow as 1 to 4.
        /// </summary>
        E_WORKER = 0,
        E_HERO_BIG,
        E_HERO_SMALL,
        E_VALKYRIE,
        E_DRUID
    }
}
