/*
 * Kinds of list a record action targets: receivers, blacklist or Ado.
 */
namespace welnoRen.Model
{
	public enum RecordActionListType
	{
		Receivers,
		Blacklist,
		Ado
	}
}
