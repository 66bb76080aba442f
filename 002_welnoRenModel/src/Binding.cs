using System;
using welnoRen.Resources;

namespace welnoRen.Model
{
    /// <summary>
    /// Represents a binding entry among the binding dictionary of an account.
    /// </summary>
    [Serializable]
    public sealed class Binding
    {
        /// <summary>
        /// Fixed at construction. The display text is derived from it.
        /// </summary>
        private readonly BindingType _type;

        /// <summary>
        /// Build a new instance of welnoRen.Model.Binding with given type.
        /// </summary>
        /// <param name="type"></param>
        public Binding(BindingType type)
        {
            _type = type;
        }

        /// <summary>
        /// Gets the string representation.
        /// </summary>
        public string String
        {
            get
            {
                // Same text as ToString. It follows the current resource culture on every read.
                return this.ToString();
            }
        }

        /// <summary>
        /// Gets the eMail binding type.
        /// </summary>
        public BindingType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Gets the string representation of this instance.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Each known type maps to a localized resource string. An unknown enum value falls
            // back to object.ToString, the type name.
            switch (_type)
            {
                case BindingType.Email:
                    return Resource.GetString("Email");
                case BindingType.FirstName:
                    return Resource.GetString("FirstName");
                case BindingType.LastName:
                    return Resource.GetString("LastName");
                case BindingType.Sms:
                    return Resource.GetString("Sms");
                default:
                    return base.ToString();
            }
        }
    }
}
