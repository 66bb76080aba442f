// Stand-in for the welnoRen mail engine: the licence object's interface.
namespace welnoRenClient
{
    public interface IMilLicense
    {
        MIL_LICENSE_LEVEL Level { get; }
        bool Enterprise { get; }
        bool Pdf { get; }
        bool Sql { get; }
        bool Accounting { get; }
        bool NFR { get; }
        bool Tracking { get; }
        bool SMime { get; }
        bool SmsMms { get; }
    }
}
