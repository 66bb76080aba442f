/*
 * Lists the kinds of dynamic value, from sender, subject, body and date fields to DSN parts, with
 * Unknown last.
 */
namespace welnoRen.Model
{
    public enum DynamicValueType
    {
        FromEmail,
        FromFirstName,
        FromLastName,
        FromFullName,
        SubjectEmail,
        BodyEmail,
        ReceivedDate,
        ProjectName,
        DsnAction,
        DsnRecipient,
        DsnStatus,
        DsnDiagnostic,
        FirstBodyLike,
        Unknown
    }
}
