namespace welnoRen.Model
{
    /// <summary>
    /// Chooses between evaluating rule conditions and running a script.
    /// </summary>
    public enum IncomingRuleOperator
    {
        Rules,
        Script,
        /// <summary>
        /// First stops at the first rule that matches, All runs every matching rule and Move is
        /// set by the opt-in page.
        /// </summary>
        First,
        All,
        Move
    }
}
