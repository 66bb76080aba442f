using System;

namespace welnoRen.Model
{
	/// <summary>
	/// RecordMode is used to determine if the Add or Edit Type of a RecordAction.
	/// </summary>
	public enum RecordMode
	{
		/// <summary>
		/// RecordMode.Add is used to add a record to a list.
		/// </summary>
		Add,
		/// <summary>
		/// RecordMode.Edit is used to find the record in a list and edit its fields or create the record if it does not exist.
		/// </summary>
		Edit
	}
}
