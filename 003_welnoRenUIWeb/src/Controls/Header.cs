/*
 * A panel with the class "header" that shows a help link followed by a caption, optionally with a
 * background icon. The caption comes from the resource key in Resource when that is set, otherwise
 * from Text. Icon lives in view state while the other settings are plain fields, so those must be
 * set again on every request, as the subclasses do in their constructors.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using ActivePlus.Web;
using ActivePlus.Web.Controls;

namespace welnoRen.UI.Web.Controls {
	public class Header : Panel {
		#region Fields
		protected string _resource;
		protected string _text;
		protected string _icon;
		protected string _helpId;
		protected bool _hideRule;
		#endregion

		public Header()
			: base() {
			Attributes.Add("class", "header");
		}

		#region Properties - Public
		public string Resource {
			get { return _resource; }
			set { _resource = value; }
		}// Resource

		public string Text {
			get {
				if(_text != null) return _text;
				return string.Empty;
			}// get
			set {
				_text = value;
			}// set
		}// Text

		public string Icon {
			get {
				object oVal = ViewState["Icon"];
				if(oVal == null) return string.Empty;
				return (string)oVal;
			}// Get
			set {
				ViewState["Icon"] = value;
			}// Set
		}// Icon

		public string HelpID {
			get { return _helpId; }
			set { _helpId = value; }
		}// HelpID

		public bool HideRule {
			get { return _hideRule; }
			set { _hideRule = value; }
		}// HideRule
		#endregion

		#region Methods (Protected - Overrides)

		protected override void Render(HtmlTextWriter writer) {
			if(HideRule) {
				// HideRule both drops any border-bottom from the style collection and, in
				// AddAttributesToRender, writes an inline border-bottom:none, which overrides a
				// rule coming from the header class.
				Style.Remove("border-bottom");
			}
			base.Render(writer);
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer) {
			if(HideRule) {
				writer.AddStyleAttribute("border-bottom", "none");
			}
			base.AddAttributesToRender(writer);
		}

		protected override void CreateChildControls() {
			HtmlEncoder text = new HtmlEncoder();
			text.Wrap = Wrap;
			// A non-null Resource wins even over an explicitly set Text.
			text.Text = (Resource == null) ? Text : welnoRen.Resources.Resource.GetString(Resource);
			text.EncodeCR = true;

			HtmlDiv pannelHeaderText = new HtmlDiv();
			if(!string.IsNullOrEmpty(Icon)) {
				pannelHeaderText.Style.Add("padding-left", "20px");
				pannelHeaderText.Style.Add("background", String.Format("transparent url('{0}') no-repeat scroll left center", Icon));
			}
			pannelHeaderText.Controls.Add(text);

			HtmlDiv helpDiv = new HtmlDiv();
			helpDiv.Attributes["class"] = "help";
			helpDiv.Controls.Add(new Help(HelpID));
			// Added before the caption div, so the help link comes before the text in the markup.
			Controls.Add(helpDiv);
			Controls.Add(pannelHeaderText);
			base.CreateChildControls();
		}// CreateChildControls()
		#endregion
	}// Header
}
