/*
 * Holds an empty class with only placeholder regions, no members.
 */
namespace Startup;

internal class StartupHelper
{
    #region fields
    #endregion

    #region construct & destruct
    #endregion

    #region functions
    #endregion
}
