/*
 * Holds string constants for layout adjustment: a key name and the client script it pairs with.
 */
namespace welnoRen.UI.Web.Code.Constants
{
    /// <summary>
    /// Session/Query string constants
    /// </summary>
    public sealed class Keys
    {
        #region constructor
        private Keys() { }
        #endregion

        #region constants

        public const string AdjustLayout = "adjustlayout";
        /// <summary>
        /// Once run in the browser, calls adjustLayout() every 500 milliseconds.
        /// </summary>
        public const string AdjustLayoutScript = "window.setInterval(\"adjustLayout()\", 500);";

        #endregion
    }
}
