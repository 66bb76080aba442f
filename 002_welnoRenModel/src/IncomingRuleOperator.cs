namespace welnoRen.Model
{
    /// <summary>
    /// Chooses between evaluating rule conditions and running a script.
    /// </summary>
    public enum IncomingRuleOperator
    {
        Rules,
        Script
    }
}
