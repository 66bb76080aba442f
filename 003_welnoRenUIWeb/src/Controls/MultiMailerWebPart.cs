/*
 * A web part that starts or stops the mailers of several mailings chosen through a
 * SelectAllCheckBox. Mailings must be set before DataBind, which enables each item if any mailing
 * allows it. In OnPreRender, each item's client script is wrapped with a check for a selection. A
 * click acts on each selected mailing, refreshing the state after every one.
 */
using System;
using System.Threading;
using System.Web.UI;
using System.Xml;
using ActivePlus.Text;
using welnoRen.Model;
using welnoRen.Model.Data;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls
{
	public class MultiMailerWebPart : MailerWebPartBase
	{
		#region Fields
			
			protected Mailing[] _oMailings;
			protected SelectAllCheckBox _oChkAll;

		#endregion

		#region Properties

			public Mailing[] Mailings
			{
				get {return _oMailings;}
				set {_oMailings = value;}
			}

			public SelectAllCheckBox CheckAll
			{
				get {return _oChkAll;}
				set {_oChkAll = value;}
			}

		#endregion

		#region Methods

			public void RefreshState()
			{
				DataBind();		// simulate a post-back synchronous between web part and mailing mailer
				CreateChildControls();	// rebuild menu content to take new mailing mailer state into account
			}

		#endregion

		#region Protected Methods

		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);

			Click += new WebPartClickEventHandler(MultiMailerWebPart_Click);
		}

		public override void DataBind()
		{
			base.DataBind ();
			
			// Both flags are reset first, so each is true only if some mailing allows that action.
			_bCanStart = _bCanStop = false;
			try
			{
				foreach (Mailing mailing in _oMailings)
				{
					if (!_bCanStart)
						_bCanStart = mailing.Mailer.CanStart;

					if (!_bCanStop)
						_bCanStop = mailing.Mailer.CanStop;

					// Once both flags are true, no later mailing can change anything, so the loop
					// stops.
					if (_bCanStart && _bCanStop)
						break;
				}
			}
			catch (XmlException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
		}

		protected override void CreateChildControls()
		{
			base.CreateChildControls ();
			Items.Clear();

			Name = Resource.GetString("MailersName");

			// Start

			WebPartItem startItem = new WebPartItem(
				MailerWebPartBase.Start,
				Resource.GetString("StartMailers"),
				Resource.GetString("StartMailersTitle"),
				Image.MailerStartIcon,
				Image.MailerStartDisabledIcon,
				CanStart);
			Items.Add(startItem);

			// Stop

			WebPartItem stopItem = new WebPartItem(
				MailerWebPartBase.Stop,
				Resource.GetString("StopMailers"),
				Resource.GetString("StopMailersTitle"),
				Image.MailerStopIcon,
				Image.MailerStopDisabledIcon,
				CanStop);
			Items.Add(stopItem);
		}
	
		/// <summary>
		/// Each item's client event is ActionOnSelectFmt filled with the check box client ID, the
		/// quote-escaped "no mailing selected" message and the item's default client event.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);

			// Start
			WebPartItem startItem = Items[MailerWebPartBase.Start];
			startItem.ClientEvent = string.Format(
				ActionOnSelectFmt,
				CheckAll.ClientID,
				StringUtility.Escape(Resource.GetString("MsgNoMailingSelected"), "'"),
				GetDefaultClientEvent(startItem)
			);

			// Stop
			WebPartItem stopItem = Items[MailerWebPartBase.Stop];
			stopItem.ClientEvent = string.Format(
				ActionOnSelectFmt,
				CheckAll.ClientID,
				StringUtility.Escape(Resource.GetString("MsgNoMailingSelected"), "'"),
				GetDefaultClientEvent(stopItem)
			);
		}

		private void MultiMailerWebPart_Click(object sender, WebPartClickEventArgs e)
		{
			Server server = Common.GetCurrentServer();

			try
			{
				// Any clicked item other than Start leads to Stop in DoMailerAction.
				bool bStart = (e.ClickedItem == MailerWebPartBase.Start);
				bool bOneValid;

				//
				// process only one mailing
				//
				if (CheckAll.SelectedValues.Count == 1)
				{
					string sMailingID = (string)CheckAll.SelectedValues[0];
					Mailing mailing = welnoRen.Model.Common.GetMailing(server, sMailingID);
					bOneValid = true;

					DoMailerAction(bStart, mailing.Mailer);
				}
				else
				//
				// process multiple mailings
				//
				{
					bOneValid = false;
					
					foreach(string sMailingID in CheckAll.SelectedValues)
					{
						try
						{
							Mailing mailing = welnoRen.Model.Common.GetMailing(server, sMailingID);
							if (!bOneValid)
								bOneValid = true;

							DoMailerAction(bStart, mailing.Mailer);
						}
						catch (UnauthorizedAccessException)
						{
						}
					}
				}
			
				// StateChanged is raised only if at least one selected mailing was loaded.
				if (bOneValid)
					OnStateChanged(EventArgs.Empty);

			}
			catch (ThreadAbortException)
			{
			}
			catch (Exception ex)
			{
				// redirect error handling
				Common.RedirectDefaultError(ex);
			}
		}

		/// <summary>
		/// RefreshState runs after every mailing, so the flags and items reflect the latest mailer
		/// states.
		/// </summary>
		private void DoMailerAction(bool start, Mailer mailer)
		{
			if (start)
				mailer.Start();
			else
				mailer.Stop();

			RefreshState();
		}

		#endregion
	}
}
