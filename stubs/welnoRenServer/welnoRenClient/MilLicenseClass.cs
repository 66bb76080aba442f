// Stand-in for the welnoRen mail engine: the licence object. This build holds no licence, so it
// always refuses: its level is none of the known levels and every feature is off.
namespace welnoRenClient
{
    public class MilLicenseClass : IMilLicense
    {
        public MIL_LICENSE_LEVEL Level => 0;
        public bool Enterprise => false;
        public bool Pdf => false;
        public bool Sql => false;
        public bool Accounting => false;
        public bool NFR => false;
        public bool Tracking => false;
        public bool SMime => false;
        public bool SmsMms => false;
    }
}
