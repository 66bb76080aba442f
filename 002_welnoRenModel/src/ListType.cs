using System;

namespace welnoRen.Model
{
	/// <summary>
	/// Describes the type of list.
	/// </summary>
	public enum ListType
	{
		/// <summary>
		/// Receivers is a simple list of receivers.
		/// </summary>
		Receivers,
		/// <summary>
		/// <para>Blacklists perform a remove of the "name" when the "addresses" (@seeListColumn.Type, @seeListColumn.LinkedColumn) already exist within the list.</para>
		/// </summary>
		Blacklists,
		/// <summary>
		/// Business lists skip the channel step of the wizard; MsAccess2007 asks for a new
		/// receivers database.
		/// </summary>
		Business,
		MsAccess2007
	}

}
