// Stand-in for the welnoRen mail engine: the kinds of project lists.
namespace welnoRenClient
{
    public enum MIL_LIST_TYPE
    {
        MIL_LIST_TYPE_TO = 1,
        MIL_LIST_TYPE_BLACK = 2
    }
}
