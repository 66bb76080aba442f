/*
 * Holds the file names of the application's pages as string constants, grouped into regions that
 * only organise the source and do not affect compilation. Each value is a bare, lowercase file
 * name with no folder or "~/" prefix, so callers must add any path themselves. Because these are
 * const fields, their values are copied into every assembly that references them when it is
 * compiled, so changing a value also requires rebuilding those assemblies.
 */
namespace welnoRen.UI.Web.Constants
{
	/// <summary>
	/// Contains the name of the pages of welnoRen Web application.
	/// </summary>
	public static class Page
	{
		#region Main container

		/// <summary>
		/// Changing a value here affects only code that reads the constant; any literal copy of the
		/// same file name elsewhere keeps the old name.
		/// </summary>
		public const string CreateMailingPage		= "createmailing.aspx";
		/// <summary>
		/// Url.DefaultUrl and Url.DefaultErrorUrl resolve "~/default.aspx" and
		/// "~/defaulterror.aspx" from their own literals rather than from DefaultPage and
		/// DefaultErrorPage, so a new value here does not reach those URLs.
		/// </summary>
		public const string DefaultPage				= "default.aspx";
		public const string DefaultErrorPage		= "defaulterror.aspx";
		public const string DialingPage				= "dialing.aspx";
		public const string DialingTransformationPage = "dialingtransformation.aspx";
		public const string DuplicateMailingPage	= "duplicatemailing.aspx";
		public const string RenameMailingPage		= "renamemailing.aspx";

		#endregion

		#region Header Menu

		/// <summary>
		/// The Main container region closes just above, and every constant from here to the end of
		/// the class is nested inside Header Menu.
		/// </summary>
		public const string FilePage				= "file.aspx";
		/// <summary>
		/// Error targets are spread across several constants: IFrameErrorPage, ErrorPage,
		/// DefaultErrorPage in the main container and GenericErrorPage under Miscellaneous, each
		/// with its own file name.
		/// </summary>
		public const string IFrameErrorPage			= "iframeerror.aspx";
		public const string ErrorPage				= "error.aspx";
		/// <summary>
		/// The value does not follow the constant's name: GeneralPage maps to "project.aspx", so
		/// search for the constant rather than the file name when locating usages.
		/// </summary>
		public const string GeneralPage				= "project.aspx";
		public const string HeaderPage				= "header.aspx";

		#region Data Transmission

		public const string MailerPage				= "mailer.aspx";
		public const string MimePage				= "mime.aspx";
		public const string SmimePage				= "smime.aspx";
		public const string SmsPage					= "sms.aspx";
		/// <summary>
		/// ProjectStatisticsPage likewise maps to "messagestatistics.aspx" rather than to a
		/// project-named file.
		/// </summary>
		public const string ProjectStatisticsPage	= "messagestatistics.aspx";
		public const string SchedulePage			= "schedule.aspx";
		public const string ScheduleEditPage		= "scheduleedit.aspx";

		#endregion

		#region Contents

		public const string ContentsPage			= "contents.aspx";
		public const string ContentPage				= "content.aspx";
		public const string ContentActivationPage	= "contentactivation.aspx";
		public const string ContentHttpPage			= "contenthttp.aspx";
		/// <summary>
		/// Unlike its neighbours this name has no Page suffix, but its value is still an .aspx file
		/// name.
		/// </summary>
		public const string ContentHttpPosted		= "contenthttpposted.aspx";
		public const string ContentPropertiesPage	= "contentproperties.aspx";
		public const string ContentAddPage			= "contentadd.aspx";
		/// <summary>
		/// The value reverses the name's word order: "fieldcontentcondition" rather than
		/// contentfieldcondition.
		/// </summary>
		public const string ContentFieldConditionPage = "fieldcontentcondition.aspx";
		public const string GlobalScriptPage		= "globalscript.aspx";

		#endregion

		#region Lists

		/// <summary>
		/// ListPage ("list.aspx") and ListsPage ("lists.aspx") differ by a single letter in both
		/// name and value, so choose between them carefully.
		/// </summary>
		public const string ListPage				= "list.aspx";
		public const string ListNamePage			= "listname.aspx";
		public const string ListFilteringPage		= "listfiltering.aspx";
		public const string ListFilteringEditPage   = "listfilteringedit.aspx";
		public const string ListPropertiesPage		= "listproperties.aspx";

		/// <summary>
		/// Each check has configuration, confirmation and congratulations constants; the values
		/// shorten these words to "addr", "dupl", "confirm" and "congrats".
		/// </summary>
		public const string ListCheckAddressesConfigurationPage	= "listcheckaddr.aspx";
		public const string ListCheckAddressesConfirmationPage	= "listcheckaddrconfirm.aspx";
		public const string ListCheckAddressesCongratulationsPage = "listcheckaddrcongrats.aspx";
		public const string ListCheckDuplicatesConfigurationPage = "listcheckdupl.aspx";
		public const string ListCheckDuplicatesConfirmationPage	= "listcheckduplconfirm.aspx";
		public const string ListCheckDuplicatesCongratulationsPage = "listcheckduplcongrats.aspx";

		public const string ListsPage				= "lists.aspx";

		public const string PreviewPage				= "preview.aspx";
		public const string PreviewMimePage			= "previewmime.aspx";
		public const string PreviewDataPage			= "previewdata.aspx";
		public const string PreviewTestPage			= "previewtest.aspx";
		public const string PreviewHtmlPage			= "previewhtml.aspx";
		public const string PreviewSmsPage			= "previewsms.aspx";
		/// <summary>
		/// PreviewPartPage drops the preview prefix, and its value is just "part.aspx".
		/// </summary>
		public const string PreviewPartPage			= "part.aspx";

		#endregion

		#region Folder and Messages

		public const string FolderPage				= "folder.aspx";
		public const string FolderNewPage			= "foldernew.aspx";
		public const string FolderMessageMoveToPage	= "messagemoveto.aspx";
		public const string FolderMessageRedirectPage= "messageredirect.aspx";
		public const string FolderImportMessagePage	= "importmessage.aspx";
		public const string LogPage					= "log.aspx";
		public const string IncomingQueuesPage		= "incomingqueues.aspx";
		public const string IncomingDownloadPage	= "incomingdownload.aspx";
		public const string IncomingProcessPage		= "incomingprocess.aspx";

		#endregion

		#region Rules

		/// <summary>
		/// In the values, the IncomingRule prefix of the names is dropped, and most start with
		/// "condition" or "action"; "rule.aspx" and "ruletest.aspx" are the exceptions.
		/// </summary>
		public const string IncomingRulePage				= "rule.aspx";
		public const string IncomingRuleConditionNamedComparablePage = "conditionnamedcomparable.aspx";
		public const string IncomingRuleConditionComparablePage= "conditioncomparable.aspx";
		public const string IncomingRuleConditionDatePage	= "conditiondate.aspx";
		public const string IncomingRuleConditionSizePage	= "conditionsize.aspx";
		public const string IncomingRuleConditionPriorityPage = "conditionpriority.aspx";
		public const string IncomingRuleConditionSMimePage	= "conditionsmime.aspx";
		public const string IncomingRuleConditionSchedulePage = "conditionschedule.aspx";
		public const string IncomingRuleConditionDsnPage	= "conditiondsn.aspx";
		/// <summary>
		/// Editing and inserting the record-exists condition use separate files, and only the edit
		/// variant has a suffix in its value.
		/// </summary>
		public const string IncomingRuleConditionRecordExistsPageEdit = "conditionrecordedit.aspx";
		public const string IncomingRuleConditionRecordExistsPageInsert = "conditionrecord.aspx";
		public const string IncomingRuleActionAddPage		= "actionadd.aspx";
		public const string IncomingRuleConditionAddPage	= "conditionadd.aspx";
		public const string IncomingRuleActionForwardMessagePage = "actionforward.aspx";
		public const string IncomingRuleActionMoveMessagePage = "actionmove.aspx";
		public const string IncomingRuleActionReplyPage		= "actionreply.aspx";
		public const string IncomingRuleActionLogEventPage	= "actionlog.aspx";
		public const string IncomingRuleActionRecordPage	= "actionrecord.aspx";
		public const string IncomingRuleActionRecordInsertPage = "actionrecordinsert.aspx";
		public const string IncomingRuleActionRecordDeletePage = "actionrecorddelete.aspx";
		public const string IncomingRuleActionRecordUpdatePage = "actionrecordupdate.aspx";
		public const string IncomingRuleActionRecordConditionPage = "actionrecordcondition.aspx";
		public const string IncomingRuleConditionRecordConditionPage = "conditionrecordcondition.aspx";
		/// <summary>
		/// Although the name says Condition, the value begins with "action"
		/// ("actionrecordupdatefield.aspx").
		/// </summary>
		public const string IncomingRuleConditionRecordUpdateFieldPage = "actionrecordupdatefield.aspx";
		public const string IncomingRuleActionCallUrlPage	= "actioncallurl.aspx";
		public const string IncomingRuleTestPage			= "ruletest.aspx";

		#endregion

		#region OptIn/OptOut

		public const string OptInOptOutPage	= "optinoptout.aspx";
		public const string OptInGeneratedPage = "optingenerated.aspx";

		#endregion

		#region Data Source

		/// <summary>
		/// The data source wizard constants map to short values with no wizard prefix, such as
		/// "xml.aspx", "data.aspx" and "fields.aspx".
		/// </summary>
		public const string DataSourceWizardXmlPage = "xml.aspx";
		public const string DataSourceWizardEosLoginPage = "eoslogin.aspx";
		public const string DataSourceWizardEosListsPage = "eoslists.aspx";

		public const string DataSourceWizardSharedListPage = "sharedlist.aspx";

		public const string DataSourceWizardPixiLoginPage = "pixilogin.aspx";

		public const string DataSourceWizardPixiItemsPage = "pixiitems.aspx";

		public const string DataSourceWizardPixiOrdersPage = "pixiorders.aspx";

		public const string DataSourceWizardPixiCustomersPage = "pixicustomers.aspx";

		public const string DataSourceWizardUnstructuredPage = "unstructured.aspx";
		public const string DataSourceWizardAdoPage	= "ado.aspx";
		public const string DataSourceWizardChannelPage	= "channel.aspx";
		public const string DataSourceWizardFieldPage = "fields.aspx";
		public const string DataSourceWizardJetPage	= "jet.aspx";
		public const string DataSourceWizardProvidersPage = "providers.aspx";
		public const string DataSourceWizardDataPage = "data.aspx";
		public const string DataSourceWizardImportReceiversPage = "importreceivers.aspx";
		/// <summary>
		/// These two congratulations pages have no DataSourceWizard prefix in either their names or
		/// their values.
		/// </summary>
		public const string ImportReceiversCongratulationsPage = "importreceiverscongratulations.aspx";
		public const string ListCongratulationsPage = "listcongratulations.aspx";
		#endregion

		#region FreeTextBox Control Specific

		/// <summary>
		/// Both values carry an extra "ftb." segment before the .aspx extension.
		/// </summary>
		public const string FtbDataSourceFieldPage	= "ftb.datasourcefield.aspx";
		public const string FtbScriptPage			= "ftb.script.aspx";

		#endregion

		#region Miscellaneous

		public const string RecordPage				= "record.aspx";
		public const string SamplePage				= "sample.aspx";
		public const string QueuesPage				= "queues.aspx";
		/// <summary>
		/// GenericErrorPage is the only value in the class with an .html extension instead of
		/// .aspx.
		/// </summary>
		public const string GenericErrorPage		= "error.html";
		public const string ThemePage				= "theme.aspx";

		public const string ListAddColumnPage		= "listaddcolumn.aspx";
		/// <summary>
		/// The name says Remove while the value says delete ("listdeletecolumn.aspx").
		/// </summary>
		public const string ListRemoveColumnPage	= "listdeletecolumn.aspx";

		#endregion

		#region Statistics

		public const string StatisticsPage			= "statistics.aspx";
		public const string StatisticsDisabledPage	= "statisticsdisabled.aspx";
		public const string StatisticsReportsPage	= "statisticsreports.aspx";
		public const string StatisticsReportsOpensPage = "statisticsreportsopens.aspx";
		public const string StatisticsReportsClicksPage = "statisticsreportsclicks.aspx";
		public const string StatisticsDataPage		= "statisticsdata.aspx";
		public const string StatisticsDataOpensPage 
													= "statisticsdataopens.aspx";
		public const string StatisticsDataClicksPage
													= "statisticsdataclicks.aspx";
		public const string StatisticsExportTypePage = "statisticsexporttype.aspx";
		public const string StatisticsExportFormatPage = "statisticsexportformat.aspx";
		public const string StatisticsExportFilterPage = "statisticsexportfilter.aspx";
		public const string StatisticsExportFileNamePage = "statisticsexportfilename.aspx";
		/// <summary>
		/// The doubled "Page" in this name comes from the value "statisticsexportedpage.aspx",
		/// which itself ends in "page".
		/// </summary>
		public const string StatisticsExportedPagePage = "statisticsexportedpage.aspx";

		#endregion

		#region FileManager

		public const string FileManagerPage			= "filemanager.aspx";
		public const string FileManagerFolderPage	= "filemanagerfolder.aspx";

		#endregion

		#region Performance

		/// <summary>
		/// Performance is the last nested region; the first region end after it closes Performance
		/// and the second closes Header Menu.
		/// </summary>
		public const string PerformancePage			= "performance.aspx";

		#endregion

		#endregion
	}
}
