/*
 * Reasons for an HTTP posted field error; each names an empty input.
 */
namespace welnoRen.Model
{
    public enum HttpPostedFieldExceptionReason
    {
        EmptyName,
        EmptyRecord,
        EmptySessionItem,
        EmptyServerVariable,
        EmptyConstantValue
    }
}
