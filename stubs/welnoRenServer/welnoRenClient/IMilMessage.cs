// Stand-in for the welnoRen mail engine: a message (or one of its MIME parts) handed out by the
// engine, e.g. a rendered preview.
namespace welnoRenClient
{
    public interface IMilMessage
    {
        /// <summary>
        /// The part's file name, else its position ("1", "1.2", ...).
        /// </summary>
        string Name { get; }

        string ContentType { get; }
        bool Attachment { get; }
        bool MultiPart { get; }
        int PartCount { get; }
        IMilMessage GetPart(int index);
        string GetHeader(string name);

        /// <summary>
        /// The raw bytes of the message or part, headers included.
        /// </summary>
        object Source { get; }

        /// <summary>
        /// The decoded body of a part.
        /// </summary>
        object GetData();
    }
}
