namespace welnoRen.UI.Web {

    public partial class title {

        protected global::System.Web.UI.WebControls.HyperLink hplHome;

        protected global::welnoRen.UI.Web.Controls.LoginStatus login;
    }
}
