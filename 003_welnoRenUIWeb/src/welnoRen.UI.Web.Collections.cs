namespace welnoRen.UI.Web
{
    /// <summary>
    /// Provides a collection of <see cref="Parameter"/> objects indexed by its name.
    /// </summary>
    public sealed class ParameterDictionary : System.Collections.Generic.Dictionary<string, Parameter>
    {
        /// <summary>
        /// Initializes a new instance of the ParameterDictionary class.
        /// </summary>
        public ParameterDictionary()
            : base()
        {
        }
    }
}
