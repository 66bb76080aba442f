/*
 * Edits the S/MIME signing and encryption options of the current mailing. OnInit wires the save
 * bar's Save and Cancel buttons, and Algorithms and InvalidActions supply the value lists for the
 * dropdowns. Save copies the posted controls into CurrentSmime, saves the mailing, refreshes the
 * project preview and reloads the page; Cancel only reloads.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using welnoRen.UI.Web.Controls;
using welnoRen.Model;
using ActivePlus.Web;

namespace welnoRen.UI.Web
{
	public class smime : ProjectPageBase
	{
		#region Protected Variables
		/// <summary>
		/// Filled from Mailing.Smime by CurrentSmime on first use in a request.
		/// </summary>
		protected MailingSmime _oSmime;
		protected ActivePlus.Web.Controls.ImageCheckBox _chkSign;
		protected ActivePlus.Web.Controls.ImageRadioButton _rbClear;
		protected ActivePlus.Web.Controls.ImageRadioButton _rbOpaque;
		protected welnoRen.UI.Web.Controls.HtmlEncoder	HtmlEncoder1;
		protected System.Web.UI.WebControls.DropDownList _ddlSignFailure;
		protected ActivePlus.Web.Controls.ImageCheckBox _chkEncrypt;
		protected System.Web.UI.WebControls.DropDownList _ddlEncryptionAlgorithm;
		protected System.Web.UI.WebControls.DropDownList _ddlEncryptFailure;
		protected SaveBar _sb;
		#endregion
		
		#region Protected Methods		
		private void SaveButton_Click(object sender, EventArgs e)
		{
			MailingSmime oSmime= this.CurrentSmime;
			try
			{
				// An unchecked Sign box gives No whatever the radios say; a checked one gives
				// Opaque when that radio is checked and Clear otherwise.
				if (_chkSign.Checked)
					oSmime.MessageSignature= _rbOpaque.Checked ? DigitallySign.Opaque : DigitallySign.Clear;
					
				else oSmime.MessageSignature= DigitallySign.No;
				
				// The dropdown values are the integers from InvalidActions and Algorithms, parsed
				// and cast to their enums.
				oSmime.SignFailure= (ActionOnError) int.Parse(this._ddlSignFailure.SelectedValue);
				
				oSmime.Encrypted= this._chkEncrypt.Checked;
				// The algorithm and the failure action are stored even when encryption is
				// unchecked.
				oSmime.MessageEncryption= (EncryptionAlgorithm) int.Parse(this._ddlEncryptionAlgorithm.SelectedValue);
				oSmime.EncryptFailure= (ActionOnError) int.Parse(this._ddlEncryptFailure.SelectedValue);
				// The preview is refreshed only after the mailing saves; a save failure goes to
				// the error page instead.
				this.Mailing.Save(); ProjectPreview.Refresh();
				Common.ReloadPage();
			}
			catch (System.Threading.ThreadAbortException)
			{
			}
			catch(Exception oException)
			{
				Common.RedirectError(oException);
			}
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			Common.ReloadPage();
		}
		#endregion
		#region Protected Properties
		protected MailingSmime CurrentSmime
		{
			get
			{
				if (this._oSmime== null)
					_oSmime= Mailing.Smime;
				return _oSmime;
			}
		}
		
		/// <summary>
		/// SortedList orders entries by key, so the options appear sorted by their localized text
		/// rather than by value, and two equal texts would make Add throw. A new list is built on
		/// every read.
		/// </summary>
		protected SortedList Algorithms
		{
			get
			{
				SortedList oList= new SortedList();

				oList.Add(Resources.Resource.GetString("OptSmimeBit128_RSARC2"), (int) 5);
				oList.Add(Resources.Resource.GetString("OptSmimeBit128_RSARC4"), (int) 2);
				oList.Add(Resources.Resource.GetString("OptSmimeBit168_3DES"), (int) 0);
				oList.Add(Resources.Resource.GetString("OptSmimeBit40_RSARC2"), (int) 7);
				oList.Add(Resources.Resource.GetString("OptSmimeBit40_RSARC4"), (int) 4);
				oList.Add(Resources.Resource.GetString("OptSmimeBit56_DES"), (int) 1);
				oList.Add(Resources.Resource.GetString("OptSmimeBit56_RSARC2"), (int) 6);
				oList.Add(Resources.Resource.GetString("OptSmimeBit56_RSARC4"), (int) 3);
				
				return oList;
			}
		}
		
		/// <summary>
		/// Sorted by localized text in the same way as Algorithms.
		/// </summary>
		protected SortedList InvalidActions
		{
			get
			{
				SortedList oList= new SortedList();

				oList.Add(Resources.Resource.GetString("OptSmimeAbortMail"), (int) 1);
				oList.Add(Resources.Resource.GetString("OptSmimeAbortMailing"), (int) 2);
				oList.Add(Resources.Resource.GetString("OptSmimeIgnore"), (int) 0);
				
				return oList;
			}
		}
		
		protected string ChangeFunction
		{
			// Exposes the save bar's dirty-marking script call to the markup.
			get { return welnoRen.UI.Web.Controls.SaveBar.DirtyFunctionCall; }
		}
		#endregion
		#region Event Handlers
		protected override void OnInit(EventArgs e)
		{
			// The base Init runs before the handlers are attached.
			base.OnInit(e);
			((LinkButton) this._sb.SaveButton).Click+=new EventHandler(SaveButton_Click);
			((LinkButton) this._sb.CancelButton).Click+=new EventHandler(CancelButton_Click);
		}
		
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			
			// Controls are registered in PreRender, after the base PreRender has run.
			_sb.RegisterControl(this._chkSign);
			_sb.RegisterControl(this._chkEncrypt);
			_sb.RegisterControl(this._ddlSignFailure);
			_sb.RegisterControl(this._ddlEncryptionAlgorithm);
			_sb.RegisterControl(this._ddlEncryptFailure);
			_sb.RegisterControl(this._rbClear);
			_sb.RegisterControl(this._rbOpaque);
			
			_chkSign.Focus();
		}
		#endregion
	}
}
