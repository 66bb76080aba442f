namespace welnoRen.UI.Web {

    public partial class _trackingReportDeliveries {

        protected global::welnoRen.UI.Web.Controls.Container Container1;

        protected global::welnoRen.UI.Web.Controls.Container Container2;

        protected global::welnoRen.UI.Web.Controls.TrackingPie TrackingPie1;
    }
}
