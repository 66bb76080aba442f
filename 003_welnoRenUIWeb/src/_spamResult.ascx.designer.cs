namespace welnoRen.UI.Web {

    public partial class _spamresult {

        protected global::System.Web.UI.WebControls.Repeater rptScores;
    }
}
