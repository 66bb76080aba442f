/*
 * Builds a rich-text HTML editor on the FreeTextBox library. The constructor sets the editor
 * defaults: HTML mode, scripts and images as external files under ~/freetextbox/, 500 height, 99%
 * width and a language taken from the current UI culture. CreateChildControls then assembles up to
 * five toolbars in code, and OnPreRender adds one extra script file to the page. EnableAms and
 * EnableDataSource are only read while the toolbars are built, so they must be set before child
 * controls are created.
 */
using System;
using System.Threading;
using System.Web.UI;
using FreeTextBoxControls;

namespace welnoRen.UI.Web.Controls
{
	/// <summary>
	/// Summary description for ContentHtml.
	/// </summary>
	public class ContentHtml : WelnorenFreeTextBox
	{
		#region Constants
		/// <summary>
		/// Key used with the ContentHtml type when registering the extra script, so its script tag
		/// is emitted at most once per page even with several editors.
		/// </summary>
		const string ScriptKey = "FTB-welnoRen";
		#endregion

		#region Fields

		private bool _enableAms;
		private bool _enableDataSource;
		
		#endregion

  		#region Constructors

		/// <summary>
		/// Language is read from the thread's UI culture when the control is constructed, not at
		/// render time.
		/// </summary>
		public ContentHtml()
		{
			// defaults
			base.EnableHtmlMode = true;
			// Turned off so the editor uses the Toolbars collection filled in CreateChildControls
			// rather than toolbars generated from a string.
			base.AutoGenerateToolbarsFromString = false;
			base.AutoParseStyles = true;
			base.ButtonImagesLocation = ResourceLocation.ExternalFile;
			base.ConvertHtmlSymbolsToHtmlCodes = false;
			base.Height = new System.Web.UI.WebControls.Unit(500);
			this.ID = "ftb";
			base.FormatHtmlTagsToXhtml = false;
			base.JavaScriptLocation = ResourceLocation.ExternalFile;
			base.Language = Thread.CurrentThread.CurrentUICulture.ToString();
			base.RemoveServerNameFromUrls = false;
			base.RenderMode = RenderMode.Default;
			base.ShowTagPath = true;
			base.SupportFolder = "~/freetextbox/";
			base.ToolbarImagesLocation = ResourceLocation.ExternalFile;
			base.Width = new System.Web.UI.WebControls.Unit(99, System.Web.UI.WebControls.UnitType.Percentage);
		}

  		#endregion

  		#region Properties
		
		public bool EnableAms
		{
			get { return _enableAms;  }
			set { _enableAms = value; }
		}

		public bool EnableDataSource
		{
			get { return _enableDataSource;  }
			set { _enableDataSource = value; }
		}

  		#endregion

  		#region Methods

		/// <summary>
		/// Adds toolbars in a fixed order: fonts and text styles, paragraph and clipboard,
		/// undo/redo, then tables, links, images and inserts. A fifth toolbar is added only when
		/// EnableAms is set.
		/// </summary>
		protected override void CreateChildControls()
		{
			// create first Toolbar
			Toolbar oMain = new Toolbar();
			FreeTextBoxControls.Support.ToolbarItemCollection oItems = oMain.Items;

			// add buttons
			oItems.Add(new FontFacesMenu());
			oItems.Add(new FontSizesMenu());
			oItems.Add(new ToolbarSeparator());

			oItems.Add(new FontForeColorsMenu());
			oItems.Add(new FontBackColorsMenu());
			oItems.Add(new ToolbarSeparator());
			
			oItems.Add(new Bold());
			oItems.Add(new Italic());
			oItems.Add(new Underline());
			oItems.Add(new StrikeThrough());
			oItems.Add(new SuperScript());
			oItems.Add(new SubScript());

			oItems.Add(new RemoveFormat());
			oItems.Add(new ToolbarSeparator());
			
			oItems.Add(new SelectAll());
			oItems.Add(new WordClean());

			// add Toolbar
			Toolbars.Add(oMain);

			// create second Toolbar
			Toolbar oParagraph = new Toolbar();
			FreeTextBoxControls.Support.ToolbarItemCollection oItems2 = oParagraph.Items;

			// add buttons
			oItems2.Add(new ParagraphMenu());
			oItems2.Add(new ToolbarSeparator());

			oItems2.Add(new NumberedList());
			oItems2.Add(new BulletedList());
			oItems2.Add(new ToolbarSeparator());

			oItems2.Add(new JustifyLeft());
			oItems2.Add(new JustifyCenter());
			oItems2.Add(new JustifyRight());
			oItems2.Add(new JustifyFull());
			
			oItems2.Add(new ToolbarSeparator());

			oItems2.Add(new Indent());
			oItems2.Add(new Outdent());

			oItems2.Add(new ToolbarSeparator());

			oItems2.Add(new Cut());
			oItems2.Add(new Copy());
			oItems2.Add(new Paste());

			// add Toolbar
			Toolbars.Add(oParagraph);

			//
			// Third Toolbar: undo / redo buttons
			//

			Toolbar oUndoRedo = new Toolbar();
			FreeTextBoxControls.Support.ToolbarItemCollection oItems3 = oUndoRedo.Items;

			oItems3.Add(new Undo());
			oItems3.Add(new Redo());

			Toolbars.Add(oUndoRedo);

			//
			// Fourth Toolbar
			//

			Toolbar oCustom = new Toolbar();
			FreeTextBoxControls.Support.ToolbarItemCollection oItems4 = oCustom.Items;

			// Insert | Table...
			oItems4.Add(new FreeTextBoxControls.InsertTable());
			oItems4.Add(new FreeTextBoxControls.EditTable());
			oItems4.Add(new FreeTextBoxControls.ToolbarSeparator());
			oItems4.Add(new FreeTextBoxControls.InsertTableRowBefore());
			oItems4.Add(new FreeTextBoxControls.InsertTableRowAfter());
			oItems4.Add(new FreeTextBoxControls.DeleteTableRow());
			oItems4.Add(new FreeTextBoxControls.ToolbarSeparator());
			oItems4.Add(new FreeTextBoxControls.InsertTableColumnBefore());
			oItems4.Add(new FreeTextBoxControls.InsertTableColumnAfter());
			oItems4.Add(new FreeTextBoxControls.DeleteTableColumn());
			oItems4.Add(new FreeTextBoxControls.ToolbarSeparator());
			oItems4.Add(new welnoRen.UI.Web.FreeTextBox.CreateLink());
			oItems4.Add(new FreeTextBoxControls.Unlink());
			oItems4.Add(new FreeTextBoxControls.InsertImage());
			// With EnableAms the plain date and time buttons are replaced by the project's own
			// date, time and unsubscribe-link buttons. Without it, the library's InsertDate and
			// InsertTime are used.
			if (EnableAms)
			{
				oItems4.Add(new FreeTextBox.InsertDateButton());
				oItems4.Add(new FreeTextBox.InsertTimeButton());
				oItems4.Add(new FreeTextBox.InsertUnsubscribeLinkButton());
			}
			else
			{
				oItems4.Add(new FreeTextBoxControls.InsertDate());
				oItems4.Add(new FreeTextBoxControls.InsertTime());
			}
			oItems4.Add(new FreeTextBoxControls.InsertRule());

			Toolbars.Add(oCustom);
			
			//
			// Fifth Toolbar
			//
			if (EnableAms)
			{
				Toolbar oToolbar = new Toolbar();
				FreeTextBoxControls.Support.ToolbarItemCollection tic = oToolbar.Items;

				// EnableDataSource is passed into both data-source field buttons, so it only has
				// an effect when EnableAms is also true.
				tic.Add(new FreeTextBox.InsertDataSourceFieldButton(EnableDataSource));
				tic.Add(new FreeTextBox.EditDataSourceFieldButton(EnableDataSource));

				tic.Add(new FreeTextBox.InsertScriptButton());
				tic.Add(new FreeTextBox.EditScriptButton());

				Toolbars.Add(oToolbar);
			}
		}

		/// <summary>
		/// Registers the extra script before base.OnPreRender runs; the IsStartupScriptRegistered
		/// check prevents a duplicate tag.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			// register our JavaScript file
			if (!Page.ClientScript.IsStartupScriptRegistered(typeof(ContentHtml), ScriptKey))
			{
				string sJS = string.Format("<script type=\"text/javascript\" src=\"{0}\"></script>", ResolveUrl("~/freetextbox/FTB-welnoRen.js"));
				Page.ClientScript.RegisterStartupScript(typeof(ContentHtml), ScriptKey, sJS);
			}

			// process base class
			base.OnPreRender(e);
		}

  		#endregion
	}
}
