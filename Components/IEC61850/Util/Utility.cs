/*
 * Parses whatever follows the first three characters, so "Ind12" gives 12; the prefix itself is
 * never checked.
 */
namespace Components.IEC61850.Util
{
    public static class Utility
    {
        public static int GetIndIndex(string name)
        {
            return int.Parse(name.Substring("Ind".Length));
        }

        #region Private
        private static NLog.Logger logger = NLog.LogManager.GetLogger("Components.IEC61850.Util.Utility");
        #endregion
    }
}
