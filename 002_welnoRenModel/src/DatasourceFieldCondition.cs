/*
 * Declares two enums: one lists the value sources for a data source field condition, and the other
 * lists message headers plus a UserDefined member.
 */
namespace welnoRen.Model
{
    public enum DataSourceFieldConditionComparator
    {
        Constant,
        MessageHeader,
        FromEMail,
        FromFirstName,
        FromLastName,
        FromFullName,
        SubjectEMail,
        DSNType,
        DSNOriginalRecipient,
        DSNStatus,
        DSNDiagnosticCode,
        ProjectName,
        ReceivedDate,
        Increment,
        Decrement
    }

    public enum DataSourceFieldConditionHeader
    {
        Subject,
        To,
        CC,
        From,
        Date,
        Priority,
        UserDefined
    }
}
