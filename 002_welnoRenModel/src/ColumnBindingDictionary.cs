using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace welnoRen.Model
{
    /// <summary>
    /// Maps a binding type to a column binding.
    /// </summary>
    [Serializable]
    public sealed class ColumnBindingDictionary : Dictionary<BindingType, ColumnBinding>, IValidation
    { 
        /// <summary>
        /// Builds a new instance of welnoRen.Model.ColumnBindingDictionary.
        /// </summary>
        public ColumnBindingDictionary()
            :this(5)
        { 
        }

        /// <summary>
        /// Builds a new instance of welnoRen.Model.ColumnBindingDictionary.
        /// </summary>
        /// <param name="capacity"></param>
        public ColumnBindingDictionary(int capacity)
            :base(capacity)
        { 
        }

        /// <summary>
        /// Builds a new instance of welnoRen.Model.ColumnBindingDictionary.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public ColumnBindingDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { 
        }

        /// <summary>
        /// Unbinds every entry bound to the given column, compared case-insensitively, and returns
        /// those same entries keyed by type. Their Column is already null when returned.
        /// </summary>
        internal ColumnBindingDictionary Unbind(string column)
        {
            ColumnBindingDictionary ret = new ColumnBindingDictionary();

            foreach (ColumnBinding binding in this.Values)
            {
                if (binding.IsBound && String.Compare(binding.Column.Name, column, true) == 0)
                {
                    ret.Add(binding.Binding.Type, binding);
                    binding.Unbind();
                }                
            }
            return ret;
        }
        #region IValidation Membres

        /// <summary>
        /// Gets true is this column bindign dictionary is valid.
        /// </summary>
        public bool IsValid
        {
            // Runs the full validation on every read. Only WelnorenException means invalid; any
            // other exception propagates.
            get
            {
                bool ret = true;
                try
                {
                    Validate();
                }
                catch (welnoRen.Model.Exceptions.WelnorenException)
                {
                    ret = false;
                }
                return ret;
            }
        }

        /// <summary>
        /// Gets the last message error occured on validation.
        /// If valid, string.Empty is returned.
        /// </summary>
        public string ErrorMessage
        {
            // Validates again on every read and returns the message of the first failing rule.
            get
            {
                try
                {
                    Validate();
                }
                catch (welnoRen.Model.Exceptions.WelnorenException e)
                {
                    return e.Message;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Validates this column binding.
        /// </summary>
        public void Validate()
        {
            // An empty dictionary is invalid.
            if (this.Count == 0)
                throw new welnoRen.Model.Exceptions.ColumnBindingException("ErrNoColumnToBind");

            bool foundAtLeastOne = false;
            Dictionary<string, string> duplicates = new Dictionary<string, string>();
            foreach (ColumnBinding binding in this.Values)
            {
                // FirstName and LastName are skipped. They neither satisfy the at-least-one rule
                // nor take part in the duplicate check, so a name binding may share a column with
                // Email.
                if (   binding.Binding.Type != BindingType.FirstName
                    && binding.Binding.Type != BindingType.LastName)
                {
                    if (binding.IsBound)
                    {
                        if (!foundAtLeastOne)
                            foundAtLeastOne = true;

                        // Duplicated column ? 
                        if (!duplicates.ContainsKey(binding.Column.Name))
                            duplicates.Add(binding.Column.Name, binding.Column.Name);
                        else
                            throw new welnoRen.Model.Exceptions.ColumnBindingException("ErrSameColumnOnBindings", binding.Column.Name);
                    }
                }
            }
            // At least one binding other than FirstName or LastName must be bound.
            if (!foundAtLeastOne)
                throw new welnoRen.Model.Exceptions.ColumnBindingException("ErrNoColumnOnBindings");
        }

        #endregion
    }
}
