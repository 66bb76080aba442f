using System.Collections.Generic;
using welnoRen.Model.Collections;

namespace welnoRen.Model
{
    /// <summary>
    /// Represents of dictionary of bindings used accross an account.
    /// A dictionary of binding maps a binding type (BindingType) to a Binding.
    /// </summary>
    public sealed class BindingDictionary : ReadOnlyDictionary<BindingType, Binding>
    {
        /// <summary>
        /// Builds a new instance of welnoRen.Model.BindingDictionary.
        /// </summary>
        /// <param name="dictionary"></param>
        public BindingDictionary(IDictionary<BindingType, Binding> dictionary)
            : base(dictionary)
        { 
        }
    }
}
