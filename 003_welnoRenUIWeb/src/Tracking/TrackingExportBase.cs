/*
 * Runs a multi-page statistics export wizard. TrackingExportConfiguration holds the user's
 * choices, and some of its flags also depend on the current mailing's tracking settings.
 * TrackingExportNavigator holds the current step index, which maps to one of four pages.
 * TrackingExportBase pages carry both objects across postbacks in view state. Across page changes
 * they travel through the session: SaveObjects writes them just before a redirect, and the next
 * page's OnInit reads them and removes them. A non-format page reached without a navigator sends
 * the user out of the wizard.
 */
using System;
using System.Collections;
using welnoRen.Resources;
using System.Collections.Generic;

namespace welnoRen.UI.Web.Tracking {
	#region Configuration
	/// <summary>
	/// Must be serializable because instances are stored in the session and in page view state.
	/// </summary>
	[Serializable]
	public class TrackingExportConfiguration {
		private bool _useUserFilter;
		private bool _deliveriesReport;
		private bool _opensReport;
		private bool _clicksReport;
		private bool _deliveriesData;
		private bool _opensData;
		private bool _clicksData;
		private TrackingExportFormat _format;
		private string _reportFileName;
		
		/// <summary>
		/// By default every report and data section is selected and the user's tracking filter is
		/// applied.
		/// </summary>
		public TrackingExportConfiguration() {
			_useUserFilter=true;
			_deliveriesData=_opensData=_clicksData=true;
			_deliveriesReport=_opensReport=_clicksReport=true;
		}

		#region Properties
		/// <summary>
		/// False when there is no current mailing; otherwise it follows the mailing's Anonymous
		/// tracking flag.
		/// </summary>
		private static bool IsAnonymous {
		get {
			welnoRen.Model.Mailing oCurrentMailing=Common.GetCurrentMailing();
			return (oCurrentMailing!=null) && oCurrentMailing.Statistics.Tracking.Anonymous;
		}}

		/// <summary>
		/// Tests the Opens bit of the tracking-mode flags. If the mode includes only Clicks, this
		/// returns false.
		/// </summary>
		public bool AreOpensExportable {get {
			welnoRen.Model.Mailing oCurrentMailing=Common.GetCurrentMailing();
			return (oCurrentMailing!=null) && (oCurrentMailing.Statistics.Tracking.Mode&welnoRen.Model.TrackingMode.Opens)!=0;
		}}

		public bool AreClicksExportable {get {
			welnoRen.Model.Mailing oCurrentMailing=Common.GetCurrentMailing();
			return (oCurrentMailing!=null) && (oCurrentMailing.Statistics.Tracking.Mode&welnoRen.Model.TrackingMode.Clicks)!=0;
		}}

		public bool DeliveriesData {
			// The getter combines the stored choice with the current mailing. Setting true still
			// reads back false when tracking is anonymous.
			get {return _deliveriesData && !IsAnonymous;}
			set {_deliveriesData=value;}
		}

		public bool OpensData {
			// Example: with _opensData true, a non-anonymous mailing and a tracking mode without
			// Opens, the result is false.
			get {return _opensData && !IsAnonymous && AreOpensExportable;}
			set {_opensData=value;}
		}

		public bool ClicksData {
			get {return _clicksData && !IsAnonymous && AreClicksExportable;}
			set {_clicksData=value;}
		}

		public TrackingFilterBag FilterBag {get {
			// When the user filter is off, a newly created filter bag is returned instead of the
			// stored one.
			return UseUserFilter?ProjectItemManager.Current.Tracking.FilterBag:new TrackingFilterBag();
		}}

		public TrackingExportFormat Format {
			get {return _format;}
			set {_format=value;}
		}

		public bool IsReportFormat {get {
			// Any format other than Access, Xml and Csv counts as a report format. Excel is
			// therefore both a report and a data format, since IsDataFormat excludes only Word.
			return (this._format!=TrackingExportFormat.Access && this._format!=TrackingExportFormat.Xml && this._format!=TrackingExportFormat.Csv);
		}}

		public bool IsDataFormat {get {
			return (this._format!=TrackingExportFormat.Word);
		}}

		public bool DeliveriesReport {
			get {return _deliveriesReport;}
			set {_deliveriesReport=value;}
		}

		public bool OpensReport {
			get {return _opensReport;}
			set {_opensReport=value;}
		}

		public bool ClicksReport {
			get {return _clicksReport;}
			set {_clicksReport=value;}
		}

		public bool UseUserFilter {
			get {return _useUserFilter;}
			set {_useUserFilter=value;}
		}

		public string ReportFileName {
			get {
				// When no name was set, the resource pattern is filled with the current mailing's
				// name, and which pattern is used depends on IsReportFormat.
				return (_reportFileName==null)?
					string.Format(Resource.GetString(IsReportFormat?"TrackingExportFileNameReportFmt":"TrackingExportFileNameDataFmt"),Common.GetCurrentMailing().Name):
					_reportFileName;
			}
			set {_reportFileName=value;}
		}

		public string FileExtension {get {
			// Csv maps to ".zip", and any format not listed falls through to ".pdf".
			switch (Format)
			{
				case TrackingExportFormat.Access:
					return ".mdb";
				case TrackingExportFormat.Excel:
					return ".xls";
				case TrackingExportFormat.Word:
					return ".doc";
				case TrackingExportFormat.Xml:
					return ".xml";
				case TrackingExportFormat.Csv:
					return ".zip";
				default:
					return ".pdf";
			}
		}}
		#endregion
	}
	#endregion

	#region Navigation
	[Serializable]
	public class TrackingExportNavigator {
		/// <summary>
		/// The step index starts at 0, which is the format page.
		/// </summary>
		private int _iIndex;
		/// <summary>
		/// Maps step indexes to page names. The map is built once in the static constructor and
		/// shared by every navigator.
		/// </summary>
		[NonSerialized] private static readonly IDictionary<int, string> _navigation;

		static TrackingExportNavigator() {
			_navigation = new Dictionary<int, string>();
			_navigation.Add(0, "statisticsexportformat.aspx");
			_navigation.Add(1, "statisticsexporttype.aspx");
			_navigation.Add(2, "statisticsexportfilter.aspx");
			_navigation.Add(3, "statisticsexportfilename.aspx");
		}

		public int Index { get { return _iIndex; } }

		public void MoveError(Exception ex) {
			Common.RedirectError(ex);
		}

		public void MoveNext() {
			// When the guard passes, the index is advanced before the redirect. For example, from
			// step 2 it moves to step 3, the file-name page.
			if (_iIndex+1 <= _navigation.Count) {
				_iIndex++;
				Redirect();
			}
		}

		public void MovePrevious() {
			// At step 0 nothing happens and no redirect is issued.
			if (_iIndex >0) {
				_iIndex--;
				Redirect();
			}
		}

		private void Redirect() {
			// Response.Redirect(string) ends the response, so code after a Move call in the caller
			// does not run.
			System.Web.HttpContext.Current.Response.Redirect(
				ProjectItemManager.Current.Selected.BuildUrl(_navigation[_iIndex])
			);
		}
	}
	#endregion

	#region TrackingExportBase
	public abstract class TrackingExportBase : welnoRen.UI.Web.Controls.ProjectPageBase {
		/// <summary>
		/// These keys are used both in the session hand-off and inside the view-state Hashtable.
		/// </summary>
		private const string NavigatorKey = "TrackingExportBase.Navigator";
		private const string ConfiguratorKey = "TrackingExportBase.Configurator";
		private TrackingExportConfiguration _configurator;
		private TrackingExportNavigator _navigator;
		
		#region Data access
		protected abstract void SaveData();
		#endregion

		#region Overrides
		public override void DataBind() {
			base.DataBind();
			// _navigator has been restored by OnInit or LoadViewState before this point. Reaching
			// any wizard page other than the format page without it cancels the wizard.
			if (_navigator == null && !(System.Web.HttpContext.Current.Handler is trackingexportformat)) {
				this.btCancel_Click(null, EventArgs.Empty);
			}
		}

		protected override void OnInit(System.EventArgs e) {
			base.OnInit (e);
			// The objects are read and then removed, so the session hand-off lasts for one request
			// only. After that, view state carries them.
			_navigator=(TrackingExportNavigator)Session[NavigatorKey];
			_configurator=(TrackingExportConfiguration)Session[ConfiguratorKey];
			Session.Remove(NavigatorKey);
			Session.Remove(ConfiguratorKey);
		}

		/// <summary>
		/// Expects the Hashtable built by SaveViewState. If savedState is null, the base
		/// LoadViewState is not called.
		/// </summary>
		protected override void LoadViewState(object savedState) {
			if (savedState!=null) {
				Hashtable stateObjects=(Hashtable)savedState;
				base.LoadViewState (stateObjects["base"]);
				_navigator=(TrackingExportNavigator)stateObjects[NavigatorKey];
				_configurator=(TrackingExportConfiguration)stateObjects[ConfiguratorKey];
			}
		}

		protected override object SaveViewState() {
			// Uses the Current properties, which create default objects when needed, so view state
			// always holds a navigator and a configuration.
			return new Hashtable(){
				{"base",			base.SaveViewState()},
				{NavigatorKey,		CurrentNavigator},
				{ConfiguratorKey,	CurrentConfigurator}
			};
		}
		#endregion
		
		#region Methods
		#region Navigation
		protected void NavigateNext() {
			// The objects are saved before moving because the move redirects and ends the
			// response. The next page's OnInit then picks them up from the session.
			SaveObjects();
			CurrentNavigator.MoveNext();
		}

		protected void NavigatePrevious() {
			SaveObjects();
			CurrentNavigator.MovePrevious();
		}

		protected void NavigateError(Exception ex) {
			SaveObjects();
			CurrentNavigator.MoveError(ex);
		}

		protected void btCancel_Click(object sender, System.EventArgs e) {
			// Nothing is saved to the session, so the wizard state is dropped when the user
			// leaves.
			Response.Redirect(
				ProjectItemManager.Current.Selected.BuildUrl(null, true)
			);
		}
		#endregion

		private void SaveObjects() {
			Session[NavigatorKey]=CurrentNavigator;
			Session[ConfiguratorKey]=CurrentConfigurator;
		}

		/// <summary>
		/// Creates a navigator starting at step 0 on first use when none was restored.
		/// </summary>
		private TrackingExportNavigator CurrentNavigator {get {
			if (_navigator==null) {
				_navigator= new TrackingExportNavigator();
			}
			return _navigator;
		}}

		protected TrackingExportConfiguration CurrentConfigurator {get {
			if (_configurator==null) {
				_configurator= new TrackingExportConfiguration();
			}
			return _configurator;
		}}

		/// <summary>
		/// Stored under its own session key, separate from the hand-off keys, so the cleanup in
		/// OnInit does not remove it.
		/// </summary>
		public static TrackingExportConfiguration Configuration {
			get {return (TrackingExportConfiguration)System.Web.HttpContext.Current.Session["TrackingExportBase.Configuration"];}
			set {System.Web.HttpContext.Current.Session["TrackingExportBase.Configuration"]=value;}
		}

		#endregion
	}
	#endregion
}
