namespace welnoRen.UI.Web {

    public partial class _trackingReportClicks {

        protected global::welnoRen.UI.Web.Controls.Header Header1;

        protected global::welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder1;

        protected global::welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder2;

        protected global::welnoRen.UI.Web.Controls.Container Container1;

        protected global::welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder3;

        protected global::welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder4;

        protected global::welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder5;

        protected global::welnoRen.UI.Web.Controls.Container Container2;

        protected global::welnoRen.UI.Web.Controls.TrackingPie TrackingPie2;

        protected global::welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder9;

        protected global::welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder10;

        protected global::welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder11;

        protected global::welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder12;

        protected global::welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder13;

        protected global::welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder14;

        protected global::welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder15;

        protected global::welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder16;

        protected global::welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder17;

        protected global::welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder18;

        protected global::welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder6;

        protected global::welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder7;

        protected global::welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder8;

        protected global::welnoRen.UI.Web.Controls.Container Container3;

        protected global::welnoRen.UI.Web.Controls.Note Note1;

        protected global::welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder19;
    }
}
