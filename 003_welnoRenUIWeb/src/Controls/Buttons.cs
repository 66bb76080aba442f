/*
 * Declares the project's image buttons. All of them share one CSS class and differ only in their
 * icon and localized caption. RollOverButton sets the class "btn" in its parameterless
 * constructor. Every other class here derives from it, and its constructor implicitly runs that
 * base constructor first. It then sets ImageUrl from the Image constants and Text from the
 * resource table. SaveButton is the exception: it supplies its caption through a Text override
 * instead of an assignment.
 */
using System.Web.UI.WebControls;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;
using Image = welnoRen.UI.Web.Constants.Image;

namespace welnoRen.UI.Web.Controls {
	#region RollOverButton
	/// <summary>
	/// Derived classes get the "btn" class without setting it themselves, because each of their
	/// constructors implicitly calls this parameterless constructor before its own body runs.
	/// </summary>
	public class RollOverButton:ActivePlus.Web.Controls.RollOverButton {
		public RollOverButton():base() {
			CssClass="btn";
		}

		/// <summary>
		/// Chains to this() so the CSS class is set before the caller's caption and image are
		/// applied.
		/// </summary>
		public RollOverButton(string text, string imageUrl):this() {
			Text = text;
			ImageUrl = imageUrl;
		}
	}
	#endregion

	#region CancelButton
	public class CancelButton:RollOverButton {
		public CancelButton() {
			ImageUrl = Image.CancelIcon;
			Text = Resource.GetString("Cancel");
		}
	}
	#endregion

	public class ClearButton:RollOverButton {
		public ClearButton() {
			ImageUrl = Image.ClearIcon;
			Text = Resource.GetString("Clear");
		}
	}

	/// <summary>
	/// Besides the caption, this button also takes its hover tooltip from the resource table.
	/// </summary>
	public class AntiSpamButton:RollOverButton {
		public AntiSpamButton() {
			ImageUrl = Image.JunkIcon;
			Text = Resource.GetString("SpamAnalysisButton");
			ToolTip = Resource.GetString("SpamAnalysisButtonTitle");
		}
	}
	#region DownloadButton
	public class DownloadButton:RollOverButton {
		public DownloadButton() {
			ImageUrl = Image.DownloadIcon;
			Text = Resource.GetString("Download");
		}
	}
	#endregion

	#region FinishButton
	public class FinishButton:RollOverButton {
		public FinishButton() {
			// Uses the same icon as OkButton; only the caption differs.
			ImageUrl = Image.OkIcon;
			Text = Resource.GetString("Finish");
		}
	}
	#endregion

	#region ImportButton
	public class ImportButton:RollOverButton {
		public ImportButton() {
			ImageUrl = Image.ImportIcon;
			Text = Resource.GetString("Import");
		}
	}
	#endregion
	
	#region ImportMessageButton
	public class ImportMessageButton:RollOverButton {
		public ImportMessageButton() {
			ImageUrl = Image.ImportMessageIcon;
			Text = Resource.GetString("ImportMessage");
		}
	}
	#endregion
	
	#region LoginButton
	public class LoginButton:RollOverButton {
		public LoginButton() {
			ImageUrl = Image.UserIcon;
			Text = Resource.GetString("Login");
		}
	}
	#endregion

	#region NextButton
	public class NextButton:RollOverButton {
		public NextButton() {
			ImageUrl = Image.NextIcon;
			Text = Resource.GetString("Next");
			// Puts the icon on the right of the text, which suits a forward action; every other
			// button here keeps the inherited alignment.
			ImageAlign = HorizontalAlign.Right;
		}
	}
	#endregion

	#region OkButton
	public class OkButton:RollOverButton {
		public OkButton() {
			ImageUrl = Image.OkIcon;
			Text = Resource.GetString("Ok");
		}
	}
	#endregion
	
	#region OpenButton
	public class OpenButton:RollOverButton {
		public OpenButton() {
			ImageUrl = Image.FileMilIcon;
			Text = Resource.GetString("Open");
		}
	}
	#endregion
	
	#region PreviousButton
	public class PreviousButton:RollOverButton {
		public PreviousButton() {
			ImageUrl = Image.PreviousIcon;
			Text = Resource.GetString("Back");
		}
	}
	#endregion

	#region SaveButton
	public class SaveButton:RollOverButton {
		public SaveButton() {
			ImageUrl = Image.SaveIcon;
		}

		/// <summary>
		/// The getter always returns the localized "Save" string. Anything assigned to Text does
		/// not change what is read back through this property.
		/// </summary>
		public override string Text {
			get {return Resource.GetString("Save");}
		}
	}
	#endregion
	
	#region SendButton
	public class SendButton:RollOverButton {
		public SendButton() {
			ImageUrl = Image.SendMessageIcon;
			Text = Resource.GetString("Send");
		}
	}
	#endregion

	#region TestButton
	public class TestButton:RollOverButton {
		public TestButton() {
			ImageUrl = Image.TestIcon;
			Text = Resource.GetString("Test");
		}
	}
	#endregion
}
