/*
 * Labels made of an icon, a whitespace control and a text, one label per data source field.
 * DataSourceLabel builds the three children in that order, and each subclass supplies the icon and
 * a default resource key. An explicit Text is shown literally; otherwise the resource key is
 * handed to HtmlEncoder, which resolves it at PreRender.
 */
using System.Web.UI.WebControls;

using ActivePlus.Web.Controls;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls {
	public abstract class DataSourceLabel : CompositeControl {
		protected string _resource;
		protected string _text;

		public string Text {
			get { return _text; }
			set { _text = value; }
		}// Text

		public abstract string Resource { get; set; }

		public abstract string ImageUrl { get; }

		protected override void CreateChildControls() {
			base.CreateChildControls();

			// Image.
			System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
			image.ImageUrl = ImageUrl;
			Controls.Add(image);

			// Whitespace.
			HtmlWhitespace whitespace = new HtmlWhitespace();
			Controls.Add(whitespace);

			// Text.
			HtmlEncoder text = (Text != null) ? new HtmlEncoder(Text, true) : new HtmlEncoder(Resource);
			text.Wrap = false;
			Controls.Add(text);
		}// CreateChildControls()
	}// DataSourceLabel

	public class EmailLabel : DataSourceLabel {
		public EmailLabel() { }
		/// <summary>
		/// The text constructor makes the label show this literal instead of a resource string.
		/// </summary>
		public EmailLabel(string text) { _text = text; }

		public override string ImageUrl { 
			get { return Constants.Image.MessageIcon; }
		}// ImageUrl

		public override string Resource {
			// The default key applies while no key is set, and setting null brings it back; for
			// example, a new EmailLabel resolves the "Email" resource.
			get { return (_resource == null) ? "Email" : _resource; }
			set { _resource = value; }
		}// Resource
	}// EmailLabel

	public class FirstNameLabel : DataSourceLabel {
		public FirstNameLabel() { }
		public FirstNameLabel(string text) { _text = text; }

		public override string ImageUrl {
			get { return Constants.Image.FirstNameIcon; }
		}// ImageUrl

		public override string Resource {
			get { return (_resource == null) ? "FirstName" : _resource; }
			set { _resource = value; }
		}// Resource
	}// FirstNameLabel

	public class LastNameLabel : DataSourceLabel {
		public LastNameLabel() { }
		public LastNameLabel(string text) { _text = text; }

		public override string ImageUrl {
			get { return Constants.Image.LastNameIcon; }
		}// ImageUrl

		public override string Resource {
			get { return (_resource == null) ? "LastName" : _resource; }
			set { _resource = value; }
		}// Resource
	}// LastNameLabel

	public class SmsLabel : DataSourceLabel {
		public SmsLabel() { }
		public SmsLabel(string text) { _text = text; }

		public override string ImageUrl {
			get { return Constants.Image.SmsIcon; }
		}// ImageUrl

		public override string Resource {
			get { return (_resource == null) ? "Sms" : _resource; }
			set { _resource = value; }
		}// Resource
	}// SmsLabel
}
