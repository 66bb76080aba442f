// Stand-in for the welnoRen mail engine: licence levels of the COM licence object.
namespace welnoRenClient
{
    public enum MIL_LICENSE_LEVEL
    {
        MLL_PROFESSIONAL = 1,
        MLL_BRONZE = 2,
        MLL_SILVER = 3,
        MLL_GOLD = 4,
        MLL_PLATINUM = 5,
        MLL_SERVICE_PROVIDER = 6
    }
}
