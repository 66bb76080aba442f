/*
 * Highest is 0 here but 1 in MessagePriority, so casting between the two shifts by one.
 */
namespace welnoRen.Model
{
    public enum PriorityType
    {
        Highest,
        High,
        Normal,
        Low,
        Lowest
    }
}
