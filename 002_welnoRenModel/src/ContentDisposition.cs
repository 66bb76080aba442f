namespace welnoRen.Model
{
	/// <summary>
	/// The ContentDisposition enumeration identifies the part of the message the content is to be placed. The enumeration may also is also used to determine the percent-encoding style utilized by the mailer when processing or rendering the content.
	/// </summary>
	public enum ContentDisposition
	{
		/// <summary>
		/// Identifies that the content is to be placed as an attachment to the message. The content may be referenced by the text of the message by Content-ID. Content of type ContentDisposition.Attachment are percent-encoded if the content is from an external source. This includes attachment, picture, and file content as well as Url's and FileUrl's.
		/// </summary>
		Attachment, //attachment; raw
		/// <summary>
		/// Identifies that the content is to be placed inline within the message. Contents are directly placed into the message in-line and cannot be referenced otherwise. ContentDisposition.Inline Content are not percent-encoded unless/until the Content is included within an Attachment Content.
		/// </summary>
		Inline //inline; cooked
	}
}
