/*
 * Turns UI concepts into image URLs for the web pages. Each icon field is a static string built
 * once, when the type is first initialized, by passing an app-relative path under "~/images" or
 * "~/freetextbox/images" to Common.UrlResolve. The lookup methods map folder types, data source
 * names and types, priorities, channels, MIME types and content file extensions to one of those
 * strings. When nothing matches, each method falls back to a default icon, String.Empty or null,
 * depending on the method. File extensions go through one shared StringDictionary that is built on
 * first use under a lock on the type. Its .htm and .html entries are rewritten on every read to
 * match the browser reported by Common.CurrentBrowserIsIE.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Collections.Specialized;
using welnoRen.Model.Contents;
using welnoRen.Model;

namespace welnoRen.UI.Web.Constants
{
    /// <summary>
    /// Holds only static members, so an instance has no state of its own. Callers use the fields
    /// and methods through the type name, as GetChannelIcon does with Image.MessageIcon.
    /// </summary>
    public class Image
    {
        #region icons strings definitions
        /// <summary>
        /// Static readonly initializers run once, in textual order, before the type is first used.
        /// If Common.UrlResolve throws for any path here, the type initializer fails, and every
        /// later access to any member of Image throws TypeInitializationException.
        /// </summary>
        public static readonly String MailerStartIcon = Common.UrlResolve("~/images/mailer_start.gif");
        /// <summary>
        /// A field ending in DisabledIcon sits next to its enabled counterpart. For this pair the
        /// disabled file is mailer_start_bw.gif and the enabled one is mailer_start.gif. Changing
        /// one path does not change its partner.
        /// </summary>
        public static readonly String MailerStartDisabledIcon = Common.UrlResolve("~/images/mailer_start_bw.gif");
        public static readonly String MailerStopIcon = Common.UrlResolve("~/images/mailer_stop.gif");
        public static readonly String MailerStopDisabledIcon = Common.UrlResolve("~/images/mailer_stop_bw.gif");
        public static readonly String CompactIcon = Common.UrlResolve("~/images/compress.gif");
        public static readonly String CompactDisabledIcon = Common.UrlResolve("~/images/compress.gif");
        public static readonly String ExportIcon = Common.UrlResolve("~/images/export.gif");
        public static readonly String ExportDisabledIcon = Common.UrlResolve("~/images/export_bw.gif");
        public static readonly String ImportIcon = Common.UrlResolve("~/images/import.gif");
        public static readonly String ImportDisabledIcon = Common.UrlResolve("~/images/import_bw.gif");
        public static readonly String ColumnAddIcon = Common.UrlResolve("~/images/column_add.gif");
        public static readonly String ColumnAddDisabledIcon = Common.UrlResolve("~/images/column_add_bw.gif");
        public static readonly String ColumnRemoveIcon = Common.UrlResolve("~/images/column_remove.gif");
        public static readonly String ColumnRemoveDisabledIcon = Common.UrlResolve("~/images/column_remove_bw.gif");
        public static readonly String DeleteIcon = Common.UrlResolve("~/images/delete.gif");
        public static readonly String DeleteDisabledIcon = Common.UrlResolve("~/images/delete_bw.gif");
        public static readonly String CollapseIcon = Common.UrlResolve("~/images/collapse.gif");
        public static readonly String ExpandIcon = Common.UrlResolve("~/images/expand.gif");
        /// <summary>
        /// Points at the same file, mil.gif, as FileMilIcon, which ExtensionsUrls returns for the
        /// ".mil" extension. Renaming the image affects both fields.
        /// </summary>
        public static readonly String ProjectIcon = Common.UrlResolve("~/images/mil.gif");
        public static readonly String QueuesOpenedIcon = Common.UrlResolve("~/images/queues_opened.gif");
        public static readonly String QueuesClosedIcon = Common.UrlResolve("~/images/queues_closed.gif");
        public static readonly String RuleIcon = Common.UrlResolve("~/images/rule.gif");
        public static readonly String TrackingIcon = Common.UrlResolve("~/images/tracking.gif");
        public static readonly String InlineIcon = Common.UrlResolve("~/images/inline.gif");
        public static readonly String BlackListsIcon = Common.UrlResolve("~/images/blacklists.gif");
        public static readonly String BlackListsDisabledIcon = Common.UrlResolve("~/images/blacklists_bw.gif");
        public static readonly String ReceiversListsIcon = Common.UrlResolve("~/images/receivers.gif");
        public static readonly String ReceiversListsDisabledIcon = Common.UrlResolve("~/images/receivers_bw.gif");
        public static readonly String GlobalScriptIcon = Common.UrlResolve("~/images/global_script.gif");
        public static readonly String PreviewIcon = Common.UrlResolve("~/images/preview.gif");
        public static readonly String InboxIcon = Common.UrlResolve("~/images/inbox.gif");
        public static readonly String OutboxIcon = Common.UrlResolve("~/images/outbox.gif");
        public static readonly String SentIcon = Common.UrlResolve("~/images/sent.gif");
        public static readonly String AbortedIcon = Common.UrlResolve("~/images/aborted.gif");
        public static readonly String FolderIcon = Common.UrlResolve("~/images/folder.gif");
        public static readonly String FolderParentIcon = Common.UrlResolve("~/images/folder_parent.gif");
        public static readonly String SmsIcon = Common.UrlResolve("~/images/sms.gif");
        /// <summary>
        /// Resolves database.gif, the same file as DataBaseIcon. Both GetDatabaseIcon("nodatabase")
        /// and GetProviderIcon(DataSourceType.NoDatabase) return this field.
        /// </summary>
        public static readonly String NodatabaseIcon = Common.UrlResolve("~/images/database.gif");
        public static readonly String XmlIcon = Common.UrlResolve("~/images/xml.gif");
        public static readonly String PixiIcon = Common.UrlResolve("~/images/pixi.gif");
        /// <summary>
        /// GetProviderIcon returns this field for DataSourceType.welnoRenOptInService. Its file is
        /// eos.gif.
        /// </summary>
        public static readonly String welnoRenOptInServiceIcon = Common.UrlResolve("~/images/eos.gif");
        public static readonly String TextIcon = Common.UrlResolve("~/images/text.gif");
        public static readonly String ComputerIcon = Common.UrlResolve("~/images/computer.gif");
        public static readonly String BlankIcon = Common.UrlResolve("~/images/blank.gif");
        public static readonly String ScheduleIcon = Common.UrlResolve("~/images/schedule.gif");
        public static readonly String ScheduleDisabledIcon = Common.UrlResolve("~/images/schedule_bw.gif");
        public static readonly String ErrorIcon = Common.UrlResolve("~/images/error.gif");
        public static readonly String AccountClosedIcon = Common.UrlResolve("~/images/account_closed.gif");
        public static readonly String AccountOpenedIcon = Common.UrlResolve("~/images/account_opened.gif");
        public static readonly String ProjectClosedIcon = Common.UrlResolve("~/images/project_closed.gif");
        public static readonly String ProjectErrorIcon = Common.UrlResolve("~/images/project_error.gif");
        /// <summary>
        /// Shares logo.gif with LogoIcon. The two fields hold equal strings but are set by separate
        /// resolve calls.
        /// </summary>
        public static readonly String ActivePlusIcon = Common.UrlResolve("~/images/logo.gif");
        public static readonly String HomeIcon = Common.UrlResolve("~/images/homelarge.gif");        
        public static readonly String FolderUserIcon = Common.UrlResolve("~/images/folderuser.gif");
        public static readonly String MoveUpIcon = Common.UrlResolve("~/images/moveup.gif");
        public static readonly String MoveDownIcon = Common.UrlResolve("~/images/movedown.gif");
        public static readonly String EditIcon = Common.UrlResolve("~/images/edit.gif");
        public static readonly String EditDisabledIcon = Common.UrlResolve("~/images/edit_bw.gif");
        public static readonly String CloneIcon = Common.UrlResolve("~/images/copy.gif");
        public static readonly String CloneDisabledIcon = Common.UrlResolve("~/images/copy_bw.gif");
        public static readonly String RenameIcon = Common.UrlResolve("~/images/rename.gif");
        public static readonly String RenameDisabledIcon = Common.UrlResolve("~/images/rename_bw.gif");
        public static readonly String RecordNewIcon = Common.UrlResolve("~/images/record_new.gif");
        public static readonly String RecordNewDisabledIcon = Common.UrlResolve("~/images/record_new_bw.gif");
        public static readonly String RecordDeleteIcon = Common.UrlResolve("~/images/record_delete.gif");
        public static readonly String RecordDeleteDisabledIcon = Common.UrlResolve("~/images/record_delete_bw.gif");
        public static readonly String UndoIcon = Common.UrlResolve("~/images/undo.gif");
        public static readonly String UndoDisabledIcon = Common.UrlResolve("~/images/undo_bw.gif");
        public static readonly String NewIcon = Common.UrlResolve("~/images/sheet.gif");
        public static readonly String NewDisabledIcon = Common.UrlResolve("~/images/sheet_bw.gif");
        public static readonly String CalendarIcon = Common.UrlResolve("~/images/calendar.gif");
        public static readonly String PublishIcon = Common.UrlResolve("~/images/publish.gif");
        public static readonly String PropertiesIcon = Common.UrlResolve("~/images/properties.gif");
        public static readonly String SaveIcon = Common.UrlResolve("~/images/save.gif");
        public static readonly String HeaderIcon = Common.UrlResolve("~/images/card.gif");
        public static readonly String ThrottleIcon = Common.UrlResolve("~/images/chip.gif");
        public static readonly String ReloadIcon = Common.UrlResolve("~/images/reload.gif");
        public static readonly String DsnIcon = Common.UrlResolve("~/images/dsn.gif");
        public static readonly String SignIcon = Common.UrlResolve("~/images/sign.gif");
        /// <summary>
        /// EncryptIcon and PasswordIcon both resolve lock.gif, so the two show the same picture.
        /// </summary>
        public static readonly String EncryptIcon = Common.UrlResolve("~/images/lock.gif");
        public static readonly String PasswordIcon = Common.UrlResolve("~/images/lock.gif");
        public static readonly String OutlookIcon = Common.UrlResolve("~/images/outlook.gif");
        public static readonly String MysqlIcon = Common.UrlResolve("~/images/mysql.gif");
        public static readonly String ActIcon = Common.UrlResolve("~/images/act.gif");
        public static readonly String AdoIcon = Common.UrlResolve("~/images/ado.gif");
        public static readonly String ContentsIcon = Common.UrlResolve("~/images/contents.gif");
        public static readonly String ContentsDisabledIcon = Common.UrlResolve("~/images/contents_bw.gif");
        public static readonly String TestIcon = Common.UrlResolve("~/images/test.gif");
        public static readonly String TestDisabledIcon = Common.UrlResolve("~/images/test_bw.gif");
        public static readonly String FirstNameIcon = Common.UrlResolve("~/images/firstname.gif");
        public static readonly String LastNameIcon = Common.UrlResolve("~/images/lastname.gif");
        public static readonly String RemoveSortIcon = Common.UrlResolve("~/images/removesort.gif");
        public static readonly String RemoveSortDisabledIcon = Common.UrlResolve("~/images/removesort_bw.gif");
        public static readonly String RemoveFilterIcon = Common.UrlResolve("~/images/removeFilter.gif");
        public static readonly String RemoveFilterDisabledIcon = Common.UrlResolve("~/images/removeFilter_bw.gif");
        public static readonly String SortIcon = Common.UrlResolve("~/images/sort.gif");
        public static readonly String SortAscendingIcon = Common.UrlResolve("~/images/sort_asc.gif");
        public static readonly String SortDescendingIcon = Common.UrlResolve("~/images/sort_desc.gif");
        public static readonly String ListIcon = Common.UrlResolve("~/images/list.gif");
        public static readonly String ListDisabledIcon = Common.UrlResolve("~/images/list_bw.gif");
        public static readonly String ListFilteredIcon = Common.UrlResolve("~/images/list_filtered.gif");
        public static readonly String ListFilteredDisabledIcon = Common.UrlResolve("~/images/list_filtered_bw.gif");
        /// <summary>
        /// ListSqlIcon uses sql.gif, not a list_ file, and it has no disabled counterpart.
        /// </summary>
        public static readonly String ListSqlIcon = Common.UrlResolve("~/images/sql.gif");
        public static readonly String FilterIcon = Common.UrlResolve("~/images/filter.gif");
        public static readonly String ListDuplicateIcon = Common.UrlResolve("~/images/duplicate.gif");
        public static readonly String ListDuplicateDisabledIcon = Common.UrlResolve("~/images/duplicate_bw.gif");
        public static readonly String RenderStartIcon = Common.UrlResolve("~/images/render_start.gif");
        public static readonly String RenderStartDisabledIcon = Common.UrlResolve("~/images/render_start_bw.gif");
        public static readonly String RenderPauseIcon = Common.UrlResolve("~/images/render_pause.gif");
        public static readonly String RenderPauseDisabledIcon = Common.UrlResolve("~/images/render_pause_bw.gif");
        public static readonly String RenderStopIcon = Common.UrlResolve("~/images/render_stop.gif");
        public static readonly String RenderStopDisabledIcon = Common.UrlResolve("~/images/render_stop_bw.gif");
        public static readonly String CreateFolderIcon = Common.UrlResolve("~/images/folder_new.gif");
        public static readonly String CreateFolderDisabledIcon = Common.UrlResolve("~/images/folder_new_bw.gif");
        public static readonly String DeleteFolderIcon = Common.UrlResolve("~/images/folder_delete.gif");
        public static readonly String DeleteFolderDisabledIcon = Common.UrlResolve("~/images/folder_delete_bw.gif");
        public static readonly String DeleteMessageIcon = Common.UrlResolve("~/images/message_delete.gif");
        public static readonly String DeleteMessageDisabledIcon = Common.UrlResolve("~/images/message_delete_bw.gif");
        public static readonly String RedirectMessageIcon = Common.UrlResolve("~/images/message_redirect.gif");
        public static readonly String RedirectMessageDisabledIcon = Common.UrlResolve("~/images/message_redirect_bw.gif");
        public static readonly String ReprocessMessageIcon = Common.UrlResolve("~/images/message_reprocess.gif");
        public static readonly String ReprocessMessageDisabledIcon = Common.UrlResolve("~/images/message_reprocess_bw.gif");
        public static readonly String ResendMessageIcon = Common.UrlResolve("~/images/message_send.gif");
        public static readonly String ResendMessageDisabledIcon = Common.UrlResolve("~/images/message_send_bw.gif");
        public static readonly String ImportMessageIcon = Common.UrlResolve("~/images/message_import.gif");
        public static readonly String ImportMessageDisabledIcon = Common.UrlResolve("~/images/message_import.gif");
        public static readonly String MoveMessageIcon = Common.UrlResolve("~/images/message_move.gif");
        public static readonly String MoveMessageDisabledIcon = Common.UrlResolve("~/images/message_move_bw.gif");
        public static readonly String AvailableMessageIcon = Common.UrlResolve("~/images/message_available.gif");
        /// <summary>
        /// ActionMessageIcon and AvailableMessageIcon resolve the same file, message_available.gif.
        /// </summary>
        public static readonly String ActionMessageIcon = Common.UrlResolve("~/images/message_available.gif");
        public static readonly String DownloadMessageIcon = Common.UrlResolve("~/images/message_download.gif");
        public static readonly String IncomingMessagesIcon = Common.UrlResolve("~/images/message_resend.gif");
        public static readonly String MessageIcon = Common.UrlResolve("~/images/message.gif");
        public static readonly String MessageDisabledIcon = Common.UrlResolve("~/images/message_bw.gif");
        public static readonly String SendMessageIcon = Common.UrlResolve("~/images/message_send.gif");
        public static readonly String SendMessageDisabledIcon = Common.UrlResolve("~/images/message_send_bw.gif");
        /// <summary>
        /// These five fields are the only results of GetPriorityIcon. Values 1, 2, 4 and 5 select
        /// highest, high, low and lowest, and every other integer selects normal.
        /// </summary>
        public static readonly String PriorityHighestIcon = Common.UrlResolve("~/images/priority_veryhigh.gif");
        public static readonly String PriorityHighIcon = Common.UrlResolve("~/images/priority_high.gif");
        public static readonly String PriorityNormalIcon = Common.UrlResolve("~/images/priority_normal.gif");
        public static readonly String PriorityLowIcon = Common.UrlResolve("~/images/priority_low.gif");
        public static readonly String PriorityLowestIcon = Common.UrlResolve("~/images/priority_verylow.gif");
        /// <summary>
        /// Paging icons come in threes: normal, hover (_hover) and disabled (_bw). The same pattern
        /// repeats below for Previous, First and Last.
        /// </summary>
        public static readonly String NextIcon = Common.UrlResolve("~/images/next.gif");
        public static readonly String NextHoverIcon = Common.UrlResolve("~/images/next_hover.gif");
        public static readonly String NextDisabledIcon = Common.UrlResolve("~/images/next_bw.gif");
        public static readonly String PreviousIcon = Common.UrlResolve("~/images/previous.gif");
        public static readonly String PreviousHoverIcon = Common.UrlResolve("~/images/previous_hover.gif");
        public static readonly String PreviousDisabledIcon = Common.UrlResolve("~/images/previous_bw.gif");
        public static readonly String FirstIcon = Common.UrlResolve("~/images/first.gif");
        public static readonly String FirstHoverIcon = Common.UrlResolve("~/images/first_hover.gif");
        public static readonly String FirstDisabledIcon = Common.UrlResolve("~/images/first_bw.gif");
        public static readonly String LastIcon = Common.UrlResolve("~/images/last.gif");
        public static readonly String LastHoverIcon = Common.UrlResolve("~/images/last_hover.gif");
        public static readonly String LastDisabledIcon = Common.UrlResolve("~/images/last_bw.gif");
        /// <summary>
        /// MessageStatisticsIcon and the tracking icons further down are plain paths with no
        /// disabled or hover variants.
        /// </summary>
        public static readonly String MessageStatisticsIcon = Common.UrlResolve("~/images/message_statistics.gif");
        public static readonly String JunkIcon = Common.UrlResolve("~/images/junk.gif");
        public static readonly String LayoutIcon = Common.UrlResolve("~/images/layout.gif");
        public static readonly String SpacingIcon = Common.UrlResolve("~/images/spacing.gif");
        public static readonly String LogoIcon = Common.UrlResolve("~/images/logo.gif");
        public static readonly String UploadIcon = Common.UrlResolve("~/images/upload.gif");
        public static readonly String DownloadIcon = Common.UrlResolve("~/images/download.gif");
        public static readonly String DownloadDisabledIcon = Common.UrlResolve("~/images/download_bw.gif");
        public static readonly String AdvancedIcon = Common.UrlResolve("~/images/advanced.gif");
        public static readonly String LinkIcon = Common.UrlResolve("~/images/link.gif");
        public static readonly String WizardIcon = Common.UrlResolve("~/images/wizard.gif");
        public static readonly String WizardDisabledIcon = Common.UrlResolve("~/images/wizard_bw.gif");
        /// <summary>
        /// Same file as NodatabaseIcon (database.gif). No lookup method here returns this field.
        /// </summary>
        public static readonly String DataBaseIcon = Common.UrlResolve("~/images/database.gif");
        public static readonly String QueryIcon = Common.UrlResolve("~/images/query.gif");
        public static readonly String BodyIcon = Common.UrlResolve("~/images/body.gif");
        public static readonly String OptionsIcon = Common.UrlResolve("~/images/options.gif");
        public static readonly String RefreshIcon = Common.UrlResolve("~/images/refresh.gif");
        public static readonly String RefreshDisabledIcon = Common.UrlResolve("~/images/refresh_bw.gif");
        /// <summary>
        /// Despite its name, this field holds the resolved URL of null.gif, not a null reference.
        /// GetChannelIcon, by contrast, really does return null for unmatched channels.
        /// </summary>
        public static readonly String Null = Common.UrlResolve("~/images/null.gif");
        public static readonly String ActivationIcon = Common.UrlResolve("~/images/activation.gif");
        public static readonly String AddIcon = Common.UrlResolve("~/images/add.gif");
        public static readonly String AddDisabledIcon = Common.UrlResolve("~/images/add_bw.gif");
        public static readonly String ConditionIcon = Common.UrlResolve("~/images/condition.gif");
        public static readonly String ConditionDisabledIcon = Common.UrlResolve("~/images/condition_bw.gif");
        public static readonly String ClearIcon = Common.UrlResolve("~/images/clear.gif");
        public static readonly String ClearDisabledIcon = Common.UrlResolve("~/images/clear_bw.gif");
        public static readonly String ChannelIcon = Common.UrlResolve("~/images/channel.gif");
        public static readonly String IncomingQueuesIcon = Common.UrlResolve("~/images/queues_in.gif");
        public static readonly String OutgoingQueuesIcon = Common.UrlResolve("~/images/queues_out.gif");
        /// <summary>
        /// ImageIcon names image.gif. It is unrelated to FilePictureIcon, which ExtensionsUrls uses
        /// for picture extensions.
        /// </summary>
        public static readonly String ImageIcon = Common.UrlResolve("~/images/image.gif");
        public static readonly String OpenIcon = Common.UrlResolve("~/images/open.gif");
        public static readonly String SearchIcon = Common.UrlResolve("~/images/search.gif");
        public static readonly String ClickIcon = Common.UrlResolve("~/images/click.gif");
        public static readonly String OkIcon = Common.UrlResolve("~/images/ok.gif");
        public static readonly String CancelIcon = Common.UrlResolve("~/images/cancel.gif");
        public static readonly String ShortcutIcon = Common.UrlResolve("~/images/shortcuticon.gif");
        public static readonly String LogIcon = Common.UrlResolve("~/images/log.gif");
        public static readonly String LogChangedIcon = Common.UrlResolve("~/images/log_changed.gif");
        public static readonly String EmailIcon = Common.UrlResolve("~/images/email.gif");
        public static readonly String AccessIcon = Common.UrlResolve("~/images/access.gif");
        public static readonly String ExcelIcon = Common.UrlResolve("~/images/excel.gif");
        /// <summary>
        /// GetDatabaseIcon returns WabIcon for "wab". Its file lives among the content_ images.
        /// </summary>
        public static readonly String WabIcon = Common.UrlResolve("~/images/content_wab.gif");
        public static readonly String SharedListIcon = Common.UrlResolve("~/images/sharedlist.gif");
        public static readonly String InformationIcon = Common.UrlResolve("~/images/information.gif");
        public static readonly String StartIcon = Common.UrlResolve("~/images/start.gif");
        public static readonly String StartDisabledIcon = Common.UrlResolve("~/images/start_bw.gif");
        public static readonly String StopIcon = Common.UrlResolve("~/images/stop.gif");
        public static readonly String StopDisabledIcon = Common.UrlResolve("~/images/stop_bw.gif");
        public static readonly String FieldEncodingIcon = Common.UrlResolve("~/images/fieldencoding.gif");
        public static readonly String FieldPostIcon = Common.UrlResolve("~/images/fieldpost.gif");
        public static readonly String InsertFieldActionIcon = Common.UrlResolve("~/images/action.gif");
        public static readonly String UserIcon = Common.UrlResolve("~/images/user.gif");
        public static readonly String ChartLineIcon = Common.UrlResolve("~/images/chart_line.gif");
        public static readonly String DefaultValueIcon = Common.UrlResolve("~/images/default_value.gif");

        /// <summary>
        /// These four icons resolve under "~/freetextbox/images" rather than "~/images", so they
        /// move with that folder, not with the main image folder.
        /// </summary>
        public static readonly String DataSourceFieldIcon = Common.UrlResolve("~/freetextbox/images/field.gif");
        public static readonly String AddScriptIcon = Common.UrlResolve("~/freetextbox/images/script.gif");
        public static readonly String EditScriptIcon = Common.UrlResolve("~/freetextbox/images/editscript.gif");
        public static readonly String PictureScriptIcon = Common.UrlResolve("~/freetextbox/images/picturescript.gif");

        /// <summary>
        /// The mailing-create pair follows the same enabled/_bw naming as the command icons above.
        /// </summary>
        public static readonly String MailingCreateIcon = Common.UrlResolve("~/images/mailing_create.gif");
        public static readonly String MailingCreateDisabledIcon = Common.UrlResolve("~/images/mailing_create_bw.gif");

        /// <summary>
        /// The File* group feeds ExtensionsUrls and GetContentTypeIcon. FileDefaultIcon is the
        /// fallback both GetContentIcon and GetContentTypeIcon return when nothing matches.
        /// </summary>
        public static readonly String FileDefaultIcon = Common.UrlResolve("~/images/content_default.gif");
        public static readonly String FileScriptIcon = Common.UrlResolve("~/images/content_script.gif");
        /// <summary>
        /// Two HTML variants exist. ExtensionsUrls and GetContentTypeIcon choose between them on
        /// each request using Common.CurrentBrowserIsIE.
        /// </summary>
        public static readonly String FileHtmlFirefoxIcon = Common.UrlResolve("~/images/content_htmlfirefox.gif");
        public static readonly String FileHtmlInternetExplorerIcon = Common.UrlResolve("~/images/content_htmlinternetexplorer.gif");
        public static readonly String FilePdfIcon = Common.UrlResolve("~/images/content_pdf.gif");
        public static readonly String FileMediaIcon = Common.UrlResolve("~/images/content_media.gif");
        public static readonly String FilePictureIcon = Common.UrlResolve("~/images/content_picture.gif");
        public static readonly String FileCsvIcon = Common.UrlResolve("~/images/content_csv.gif");
        public static readonly String FileExcelIcon = Common.UrlResolve("~/images/content_excel.gif");
        public static readonly String FileWordIcon = Common.UrlResolve("~/images/content_word.gif");
        public static readonly String FileAccessIcon = Common.UrlResolve("~/images/content_access.gif");
        public static readonly String FileTextIcon = Common.UrlResolve("~/images/content_text.gif");
        /// <summary>
        /// FileZipIcon uses zip.gif, outside the content_ naming used by most neighbours. Only
        /// ".zip" maps to it; other archive extensions map to FileRarIcon.
        /// </summary>
        public static readonly String FileZipIcon = Common.UrlResolve("~/images/zip.gif");
        public static readonly String FileRarIcon = Common.UrlResolve("~/images/content_rar.gif");
        /// <summary>
        /// Resolves message.gif, the same file as MessageIcon. ExtensionsUrls uses this field for
        /// ".eml", while GetContentTypeIcon returns MessageIcon for "message/rfc822".
        /// </summary>
        public static readonly String FileEmlIcon = Common.UrlResolve("~/images/message.gif");
        public static readonly String FileMilIcon = Common.UrlResolve("~/images/mil.gif");
        public static readonly String FileMilDisabledIcon = Common.UrlResolve("~/images/mil_bw.gif");
        public static readonly String FileIcon = Common.UrlResolve("~/images/file.gif");
        public static readonly String FileLdbIcon = Common.UrlResolve("~/images/ldb.gif");
        public static readonly String FileXmlIcon = Common.UrlResolve("~/images/content_xml.gif");
        /// <summary>
        /// This is the only icon here with a .png file. ExtensionsUrls maps ".mp3", ".wav" and
        /// ".ogg" to it.
        /// </summary>
        public static readonly String FileMusicIcon = Common.UrlResolve("~/images/music.png");


        /// <summary>
        /// GetContentIcon returns HttpIcon or PersonalizedIcon from content flags, before it ever
        /// looks at the file name's extension.
        /// </summary>
        public static readonly String HttpIcon = Common.UrlResolve("~/images/http.gif");
        public static readonly String PersonalizedIcon = Common.UrlResolve("~/images/content_personalized.gif");

        /// <summary>
        /// The theme and help pairs follow the same enabled/_bw naming as the command icons above.
        /// </summary>
        public static readonly String ThemeIcon = Common.UrlResolve("~/images/theme.gif");
        public static readonly String ThemeDisabledIcon = Common.UrlResolve("~/images/theme_bw.gif");

        public static readonly String HelpIcon = Common.UrlResolve("~/images/help.gif");
        public static readonly String HelpDisabledIcon = Common.UrlResolve("~/images/help_bw.gif");

        /// <summary>
        /// The tracking icons are single paths with no disabled variant, each named after its image
        /// file.
        /// </summary>
        public static readonly String TrackingReportsIcon = Common.UrlResolve("~/images/reports.gif");
        public static readonly String TrackingDataIcon = Common.UrlResolve("~/images/data.gif");
        public static readonly String TrackingBounceIcon = Common.UrlResolve("~/images/bounce.gif");
        public static readonly String TrackingDomainIcon = Common.UrlResolve("~/images/domain.gif");

        /// <summary>
        /// The SMS icons resolve under the "~/images/sms" subfolder. Left and right use that
        /// folder's previous and next files, each with a _bw disabled file.
        /// </summary>
        public static readonly String SmsUpIcon = Common.UrlResolve("~/images/sms/up.gif");
        public static readonly String SmsUpDisabledIcon = Common.UrlResolve("~/images/sms/up_bw.gif");
        public static readonly String SmsDownIcon = Common.UrlResolve("~/images/sms/down.gif");
        public static readonly String SmsDownDisabledIcon = Common.UrlResolve("~/images/sms/down_bw.gif");
        public static readonly String SmsLeftIcon = Common.UrlResolve("~/images/sms/previous.gif");
        public static readonly String SmsLeftDisabledIcon = Common.UrlResolve("~/images/sms/previous_bw.gif");
        public static readonly String SmsRightIcon = Common.UrlResolve("~/images/sms/next.gif");
        public static readonly String SmsRightDisabledIcon = Common.UrlResolve("~/images/sms/next_bw.gif");
        /// <summary>
        /// Handset pictures, one path per model, all under "~/images/sms"; none has a disabled
        /// variant.
        /// </summary>
        public static readonly String SmsNokia6630Icon = Common.UrlResolve("~/images/sms/nokia6630.gif");
        public static readonly String SmsNokia6230Icon = Common.UrlResolve("~/images/sms/nokia6230.gif");
        public static readonly String SmsNokia6610Icon = Common.UrlResolve("~/images/sms/nokia6610.gif");
        public static readonly String SmsNokia6810Icon = Common.UrlResolve("~/images/sms/nokia6810.gif");
        public static readonly String SmsMotorolac975Icon = Common.UrlResolve("~/images/sms/motorolac975.gif");
        public static readonly String SmsMotorolav80Icon = Common.UrlResolve("~/images/sms/motorolav80.gif");
        public static readonly String SmsSonyEricssont610Icon = Common.UrlResolve("~/images/sms/sonyericssont610.gif");
        public static readonly String SmsSonyEricssonk500iIcon = Common.UrlResolve("~/images/sms/sonyericssonk500i.gif");
        public static readonly String SmsSamsunge800Icon = Common.UrlResolve("~/images/sms/samsunge800.gif");
        public static readonly String SmsSamsungx450Icon = Common.UrlResolve("~/images/sms/samsungx450.gif");
        #endregion
        #region definitions of files associated to extensions
        /// <summary>
        /// The backing store for ExtensionsUrls. It stays null until the getter first runs, and it
        /// is read and written only inside that getter's lock on typeof(Image).
        /// </summary>
        private static StringDictionary _ExtensionsUrls = null;
        #endregion
        #region icone functions definitions
        /// <summary>
        /// Picks an icon by folder.Type. Four system folder types get their own images and every
        /// other type gets FolderUserIcon. The folder must be non-null, because its Type is read
        /// directly.
        /// </summary>
        public static string GetFolderIcon(Folder folder)
        {
            switch (folder.Type)
            {
            // For example, a folder whose Type is FolderType.Sent returns SentIcon, which resolves
            // sent.gif.
            case FolderType.Inbox:
                return InboxIcon;
            case FolderType.Outbox:
                return OutboxIcon;
            case FolderType.Sent:
                return SentIcon;
            case FolderType.Aborted:
                return AbortedIcon;
            // Any FolderType not listed above, including values added to the enum later, lands
            // here.
            default:
                return FolderUserIcon;
            }
        }
        /// <summary>
        /// Maps a data source name, compared case-insensitively, to an icon. For example, "MySQL"
        /// lowers to "mysql" and returns MysqlIcon. Unknown names return String.Empty rather than a
        /// default picture, so callers must handle an empty URL.
        /// </summary>
        public static string GetDatabaseIcon(string database)
        {
            // ToLower uses the current culture, and a null database throws NullReferenceException
            // before any case is tried.
            switch (database.ToLower())
            {
            case "excel":
                return ExcelIcon;
            case "access":
                return AccessIcon;
            case "text":
                return TextIcon;
            case "wab":
                return WabIcon;
            case "outlook":
                return OutlookIcon;
            case "mysql":
                return MysqlIcon;
            case "act":
                return ActIcon;
            case "ado":
                return AdoIcon;
            // An "unstructured" source shows the generic ImportIcon, since no source-specific
            // image exists for it.
            case "unstructured":
                return ImportIcon;
            case "nodatabase":
                return NodatabaseIcon;
            // Returns String.Empty rather than null, unlike GetChannelIcon.
            default:
                return string.Empty;
            }
        }
        /// <summary>
        /// Only 1, 2, 4 and 5 get their own icon. For example, 3, 0, 7 or -1 all fall through to
        /// PriorityNormalIcon.
        /// </summary>
        public static string GetPriorityIcon(int priority)
        {
            switch (priority)
            {
            case 1:
                return PriorityHighestIcon;
            case 2:
                return PriorityHighIcon;
            case 4:
                return PriorityLowIcon;
            case 5:
                return PriorityLowestIcon;
            // This branch covers the middle value 3 as well as any out-of-range priority.
            default:
                return PriorityNormalIcon;
            }
        }
        /// <summary>
        /// The enum-based counterpart of GetDatabaseIcon; both return ExcelIcon for Excel,
        /// AccessIcon for Access and TextIcon for Text. It also covers Xml, Pixi,
        /// welnoRenOptInService and SharedList, which GetDatabaseIcon does not.
        /// </summary>
        public static string GetProviderIcon(DataSourceType type)
        {
            switch (type)
            {
                case DataSourceType.Excel:
                    return ExcelIcon;
                case DataSourceType.Access:
                    return AccessIcon;
                case DataSourceType.Text:
                    return TextIcon;
                case DataSourceType.Ado:
                    return AdoIcon;
                // DataSourceType.Import shows ImportIcon, the same image GetDatabaseIcon gives the
                // "unstructured" name.
                case DataSourceType.Import:
                    return ImportIcon;
                case DataSourceType.NoDatabase:
                    return NodatabaseIcon;
                case DataSourceType.Xml:
                    return XmlIcon;
                case DataSourceType.Pixi:
                    return PixiIcon;
                case DataSourceType.welnoRenOptInService:
                    return welnoRenOptInServiceIcon;
                case DataSourceType.SharedList:
                    return SharedListIcon;
                // Unlisted DataSourceType values return String.Empty, matching GetDatabaseIcon's
                // fallback.
                default:
                    return String.Empty;
            }
        }
        /// <summary>
        /// Returns the shared extension-to-icon map. Keys include the leading dot, such as ".pdf".
        /// The map is filled on the first read, and on every read its .htm and .html entries are
        /// reset for the current request's browser. GetContentIcon and GetHtmlIcon read through
        /// this property.
        /// </summary>
        public static StringDictionary ExtensionsUrls
        {
            get{
                // The lock on typeof(Image) serializes the one-time build and the per-call
                // .htm/.html rewrites. Without it, two threads could both find the field null and
                // build it, or both add ".htm", which StringDictionary.Add rejects.
                lock (typeof(Image))
                {
                    // The build runs only while the field is null, so the entries below are added
                    // once per application domain.
                    if (_ExtensionsUrls == null)
                    {
                        // StringDictionary lowercases its keys, so a lookup of ".JPG" finds
                        // ".jpg". Add throws ArgumentException on a repeated key, which is why
                        // each extension may appear only once in this list.
                        _ExtensionsUrls = new StringDictionary();
                        // Plain text, log and ini files share FileTextIcon. ".csv" below gets its
                        // own FileCsvIcon.
                        _ExtensionsUrls.Add(".txt", FileTextIcon);
                        _ExtensionsUrls.Add(".log", FileTextIcon);
                        _ExtensionsUrls.Add(".ini", FileTextIcon);
                        _ExtensionsUrls.Add(".csv", FileCsvIcon);
                        // Every extension from ".iff" through ".wpg" maps to the single
                        // FilePictureIcon, so adding a picture type means adding one more line to
                        // this run.
                        _ExtensionsUrls.Add(".iff", FilePictureIcon);
                        _ExtensionsUrls.Add(".pbm", FilePictureIcon);
                        _ExtensionsUrls.Add(".bmp", FilePictureIcon);
                        _ExtensionsUrls.Add(".lbm", FilePictureIcon);
                        _ExtensionsUrls.Add(".dib", FilePictureIcon);
                        _ExtensionsUrls.Add(".cut", FilePictureIcon);
                        _ExtensionsUrls.Add(".fpx", FilePictureIcon);
                        _ExtensionsUrls.Add(".raw", FilePictureIcon);
                        _ExtensionsUrls.Add(".gif", FilePictureIcon);
                        _ExtensionsUrls.Add(".eps", FilePictureIcon);
                        _ExtensionsUrls.Add(".ai", FilePictureIcon);
                        _ExtensionsUrls.Add(".ps", FilePictureIcon);
                        _ExtensionsUrls.Add(".tif", FilePictureIcon);
                        _ExtensionsUrls.Add(".tiff", FilePictureIcon);
                        _ExtensionsUrls.Add(".img", FilePictureIcon);
                        _ExtensionsUrls.Add(".pgm", FilePictureIcon);
                        _ExtensionsUrls.Add(".psp", FilePictureIcon);
                        _ExtensionsUrls.Add(".jsl", FilePictureIcon);
                        _ExtensionsUrls.Add(".pfr", FilePictureIcon);
                        _ExtensionsUrls.Add(".tub", FilePictureIcon);
                        _ExtensionsUrls.Add(".jpg", FilePictureIcon);
                        _ExtensionsUrls.Add(".jpeg", FilePictureIcon);
                        _ExtensionsUrls.Add(".jpe", FilePictureIcon);
                        _ExtensionsUrls.Add(".jif", FilePictureIcon);
                        _ExtensionsUrls.Add(".pct", FilePictureIcon);
                        _ExtensionsUrls.Add(".mac", FilePictureIcon);
                        _ExtensionsUrls.Add(".msp", FilePictureIcon);
                        _ExtensionsUrls.Add(".emf", FilePictureIcon);
                        _ExtensionsUrls.Add(".wmf", FilePictureIcon);
                        _ExtensionsUrls.Add(".pcx", FilePictureIcon);
                        _ExtensionsUrls.Add(".pic", FilePictureIcon);
                        _ExtensionsUrls.Add(".psd", FilePictureIcon);
                        _ExtensionsUrls.Add(".png", FilePictureIcon);
                        _ExtensionsUrls.Add(".ppm", FilePictureIcon);
                        _ExtensionsUrls.Add(".clp", FilePictureIcon);
                        _ExtensionsUrls.Add(".sct", FilePictureIcon);
                        _ExtensionsUrls.Add(".ct", FilePictureIcon);
                        _ExtensionsUrls.Add(".rgb", FilePictureIcon);
                        _ExtensionsUrls.Add(".bw", FilePictureIcon);
                        _ExtensionsUrls.Add(".rgba", FilePictureIcon);
                        _ExtensionsUrls.Add(".sgi", FilePictureIcon);
                        _ExtensionsUrls.Add(".ras", FilePictureIcon);
                        _ExtensionsUrls.Add(".tga", FilePictureIcon);
                        _ExtensionsUrls.Add(".rle", FilePictureIcon);
                        _ExtensionsUrls.Add(".wpg", FilePictureIcon);
                        // Video extensions map to FileMediaIcon, while the audio types just below
                        // map to the .png FileMusicIcon.
                        _ExtensionsUrls.Add(".avi", FileMediaIcon);
                        _ExtensionsUrls.Add(".mpg", FileMediaIcon);
                        _ExtensionsUrls.Add(".mpeg", FileMediaIcon);
                        _ExtensionsUrls.Add(".asf", FileMediaIcon);
                        _ExtensionsUrls.Add(".wmv", FileMediaIcon);
                        _ExtensionsUrls.Add(".mp3", FileMusicIcon);
                        _ExtensionsUrls.Add(".wav", FileMusicIcon);
                        _ExtensionsUrls.Add(".ogg", FileMusicIcon);
                        _ExtensionsUrls.Add(".pdf", FilePdfIcon);
                        // Script files (".vbs", ".js") share FileScriptIcon. The Office formats
                        // after them map to the Excel, Access and Word icons.
                        _ExtensionsUrls.Add(".vbs", FileScriptIcon);
                        _ExtensionsUrls.Add(".js", FileScriptIcon);
                        _ExtensionsUrls.Add(".xls", FileExcelIcon);
                        _ExtensionsUrls.Add(".xlsx", FileExcelIcon);
                        _ExtensionsUrls.Add(".mdb", FileAccessIcon);
                        _ExtensionsUrls.Add(".accdb", FileAccessIcon);
                        _ExtensionsUrls.Add(".mde", FileAccessIcon);
                        _ExtensionsUrls.Add(".doc", FileWordIcon);
                        _ExtensionsUrls.Add(".eml", FileEmlIcon);
                        // Only ".zip" uses FileZipIcon. Every other archive or disk-image
                        // extension listed from ".rar" through ".iso" shares FileRarIcon.
                        _ExtensionsUrls.Add(".zip", FileZipIcon);
                        _ExtensionsUrls.Add(".rar", FileRarIcon);
                        _ExtensionsUrls.Add(".tar", FileRarIcon);
                        _ExtensionsUrls.Add(".gzip", FileRarIcon);
                        _ExtensionsUrls.Add(".cab", FileRarIcon);
                        _ExtensionsUrls.Add(".uue", FileRarIcon);
                        _ExtensionsUrls.Add(".arj", FileRarIcon);
                        _ExtensionsUrls.Add(".bz2", FileRarIcon);
                        _ExtensionsUrls.Add(".lzh", FileRarIcon);
                        _ExtensionsUrls.Add(".jar", FileRarIcon);
                        _ExtensionsUrls.Add(".ace", FileRarIcon);
                        _ExtensionsUrls.Add(".iso", FileRarIcon);
                        // ".mil" maps to FileMilIcon (mil.gif, also used by ProjectIcon) and
                        // ".ldb" to FileLdbIcon.
                        _ExtensionsUrls.Add(".mil", FileMilIcon);
                        _ExtensionsUrls.Add(".ldb", FileLdbIcon);
                    }
                    // The HTML icon is chosen per call, not per build, so the same shared
                    // dictionary answers differently for Internet Explorer and for other browsers.
                    String htmlIcon = Common.CurrentBrowserIsIE() ? FileHtmlInternetExplorerIcon : FileHtmlFirefoxIcon;
                    // The indexer returns null when ".htm" is absent, which happens only on the
                    // first call after the build.
                    String htmextensionIcon = _ExtensionsUrls[".htm"];
                    // For example, the first caller on Internet Explorer finds null, so the else
                    // branch adds the IE icon. A later Firefox caller finds the IE icon, which
                    // differs from htmlIcon, so this branch replaces it. A caller whose icon
                    // already matches changes nothing.
                    if (htmextensionIcon != null && htmextensionIcon != htmlIcon)
                    {
                        // Remove must come before Add, because StringDictionary.Add throws when
                        // the key already exists.
                        _ExtensionsUrls.Remove(".htm");
                        _ExtensionsUrls.Add(".htm", htmlIcon);
                    }
                    else
                        if (htmextensionIcon == null) _ExtensionsUrls.Add(".htm", htmlIcon);
                    // Same replace-or-add steps as for ".htm", applied to ".html", so both HTML
                    // extensions point at the same browser-specific icon after each call.
                    String htmlextensionIcon = _ExtensionsUrls[".html"];
                    if (htmlextensionIcon != null && htmlextensionIcon != htmlIcon)
                    {
                        _ExtensionsUrls.Remove(".html");
                        _ExtensionsUrls.Add(".html", htmlIcon);
                    }
                    else
                        if (htmlextensionIcon == null) _ExtensionsUrls.Add(".html", htmlIcon);
                    // The caller gets the shared instance itself, not a copy, so any change a
                    // caller makes is seen by every later lookup.
                    return _ExtensionsUrls;
                }
            }
        }
        /// <summary>
        /// Maps a channel to its icon: email shows MessageIcon and SMS shows SmsIcon. Any other
        /// ChannelType returns null rather than String.Empty, so callers must check for null before
        /// using the result.
        /// </summary>
        public static string GetChannelIcon(ChannelType type)
        {
            switch (type)
            {

                case ChannelType.Email:
                    return Image.MessageIcon;
                case ChannelType.Sms:
                    return Image.SmsIcon;
                default:
                    return null;
            }
        }
        /// <summary>
        /// Reads ".html" through ExtensionsUrls, whose getter sets that entry for the current
        /// browser just before returning. The result therefore matches the icon GetContentTypeIcon
        /// gives "text/html".
        /// </summary>
        public static string GetHtmlIcon()
        {
            return ExtensionsUrls[".html"];
        }
        /// <summary>
        /// Chooses a content item's icon in a fixed order. HTTP content wins, then personalized
        /// content, and only then the file name's extension. The content must be non-null, because
        /// its flags are read first.
        /// </summary>
        public static string GetContentIcon(Content c)
        {
            // Because this check comes first, content flagged as HTTP shows HttpIcon even when it
            // also has a file name, or is also flagged personalized.
            if (c.IsHttpContent)
            {
                return HttpIcon;
            }
            else
                if (c.IsPersonalizedContent)
                {
                    return PersonalizedIcon;
                }
                else
                {
                    // A null file name returns FileDefaultIcon before any string method runs on
                    // it.
                    String fileName = c.FileName;
                    if (fileName == null) return FileDefaultIcon;
                    // For example, "report.final.PDF" has its last dot at index 12, so the
                    // extension is ".PDF". The dictionary's case-insensitive keys map it to
                    // FilePdfIcon.
                    Int32 dot = fileName.LastIndexOf(".");
                    // When the dot is at index 0, as in ".htm", or there is none (-1), the whole
                    // name becomes the key. ".htm" still matches, while "readme" finds no entry
                    // and falls back.
                    String extension = dot > 0 ? fileName.Substring(dot) : fileName;
                    // The indexer returns null for an unknown extension, and ?? replaces that null
                    // with FileDefaultIcon.
                    return ExtensionsUrls[extension] ?? FileDefaultIcon;
                }
        }
        /// <summary>
        /// Maps a MIME type string to an icon. Null and unknown types give FileDefaultIcon. The
        /// comparison is case-insensitive because the type is lowercased before the switch.
        /// </summary>
        public static string GetContentTypeIcon(String type)
        {
            if (type == null) return FileDefaultIcon;
            // For example, "Image/PNG" lowers to "image/png" and returns FilePictureIcon;
            // "image/x-png" is accepted as well.
            switch (type.ToLower())
            {
                case "text/html":
                    // Picks the browser-specific HTML icon directly through
                    // Common.CurrentBrowserIsIE, without touching the shared extension dictionary.
                    return Common.CurrentBrowserIsIE() ? FileHtmlInternetExplorerIcon : FileHtmlFirefoxIcon;
                case "text/plain":
                    return FileTextIcon;
                // Several picture MIME types share one icon through stacked case labels. The video
                // group below does the same for mpg, mpeg and x-msvideo.
                case "image/gif":
                case "image/bmp":
                case "image/png":
                case "image/jpeg":
                case "image/x-png":
                    return FilePictureIcon;
                case "video/mpg":
                case "video/mpeg":
                case "video/x-msvideo":
                    return FileMediaIcon;
                case "application/pdf":
                    return FilePdfIcon;
                case "application/vnd.ms-excel":
                    return FileExcelIcon;
                case "application/msaccess":
                    return FileAccessIcon;
                case "application/x-zip-compressed":
                    return FileZipIcon;
                case "application/msword":
                    return FileWordIcon;
                // Returns MessageIcon, the same message.gif file that ExtensionsUrls gives ".eml"
                // through FileEmlIcon.
                case "message/rfc822":
                    return MessageIcon;
                // Any MIME type not listed, such as "application/json", shows FileDefaultIcon,
                // never an empty string or null.
                default:
                    return FileDefaultIcon;
            }
        }
        #endregion
    }
}
