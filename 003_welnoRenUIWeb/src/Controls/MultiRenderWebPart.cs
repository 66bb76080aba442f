/*
 * A web part that starts, pauses, resumes or stops the render of several mailings chosen through a
 * SelectAllCheckBox. DataBind enables Start, Pause and Stop if any valid mailing allows the
 * action. Start also covers resume. The Stop item's client script offers a postback with
 * StopAndDelete. Each action is followed by RefreshState.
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
	public class MultiRenderWebPart : RenderWebPartBase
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

			Click += new WebPartClickEventHandler(MultiRenderWebPart_Click);
		}

		public override void DataBind()
		{
			base.DataBind ();
			
			// All four flags are reset, so each becomes true only when some valid mailing allows
			// that action.
			_bCanStart = _bCanResume = _bCanPause = _bCanStop = false;

			// With an empty array every item stays disabled.
			if (Mailings.Length > 0)
			{
				try
				{
					// The loop holds a lock on the Mailings array object, so other code locking
					// the same array cannot run at the same time.
					lock (Mailings)
					{
						foreach (Mailing mailing in Mailings)
						{
							// Mailings that are not valid are skipped and do not affect any flag.
							if (! mailing.IsValid)
								continue;
		
							Render render = mailing.Render;
					
							if (!_bCanStart)
								_bCanStart = render.CanStart;

							if (!_bCanPause)
								_bCanPause = render.CanPause;
		
							if (!_bCanResume)
								_bCanResume = render.CanResume;

							if (!_bCanStop)
								_bCanStop = render.CanStop;

							// The scan stops once start-or-resume, pause and stop are all
							// possible, because later mailings cannot change any flag.
							if (
								(_bCanStart || _bCanResume)
								&&
								(_bCanPause && _bCanStop)
								)
								break;
						}
					}
				}
				catch (XmlException)
				{
				}
				catch (UnauthorizedAccessException)
				{
				}
			}
		}

		/// <summary>
		/// There is no separate Resume item; DoRenderAction resumes through the Start item when a
		/// render can resume.
		/// </summary>
		protected override void CreateChildControls()
		{
			base.CreateChildControls ();
			Items.Clear();

			Name = Resource.GetString("RendersName");

			// Start

			WebPartItem startItem = new WebPartItem(
				RenderWebPartBase.Start,
				Resource.GetString("StartRenders"),
				Resource.GetString("StartRendersTitle"),
				Image.RenderStartIcon,
				Image.RenderStartDisabledIcon,
				CanStart);
			Items.Add(startItem);

			// Pause

			WebPartItem pauseItem = new WebPartItem(
				RenderWebPartBase.Pause,
				Resource.GetString("PauseRenders"),
				Resource.GetString("PauseRendersTitle"),
				Image.RenderPauseIcon,
				Image.RenderPauseDisabledIcon,
				CanPause);
			Items.Add(pauseItem);

			// Stop
			WebPartItem stopItem = new WebPartItem(
				RenderWebPartBase.Stop,
				Resource.GetString("StopRenders"),
				Resource.GetString("StopRendersTitle"),
				Image.RenderStopIcon,
				Image.RenderStopDisabledIcon,
				CanStop);
			Items.Add(stopItem);
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);

			// Start
			WebPartItem startItem = Items[RenderWebPartBase.Start];
			startItem.ClientEvent = string.Format(
				ActionOnSelectFmt,
				CheckAll.ClientID,
				StringUtility.Escape(Resource.GetString("MsgNoMailingSelected"), "'"),
				GetDefaultClientEvent(startItem)
			);

			// Pause
			WebPartItem pauseItem = Items[RenderWebPartBase.Pause];
			pauseItem.ClientEvent = string.Format(
				ActionOnSelectFmt,
				CheckAll.ClientID,
				StringUtility.Escape(Resource.GetString("MsgNoMailingSelected"), "'"),
				GetDefaultClientEvent(pauseItem)
			);

			// Stop
			WebPartItem stopItem = Items[RenderWebPartBase.Stop];
			
			// StopRenderFmt combines a postback reference carrying StopAndDelete with the default
			// stop event, and the result is then wrapped in the selection check.
			string sDelete = string.Format(
				StopRenderFmt,
				Page.ClientScript.GetPostBackEventReference(this, StopAndDelete),
				GetDefaultClientEvent(stopItem)
			);

			stopItem.ClientEvent = string.Format(
				ActionOnSelectFmt,
				CheckAll.ClientID,
				StringUtility.Escape(Resource.GetString("MsgNoMailingSelected"), "'"),
				sDelete
			);
		}

		/// <summary>
		/// With one selection, errors reach the outer handler. With several, unauthorized mailings
		/// are skipped. StateChanged is raised only if a mailing was loaded.
		/// </summary>
		private void MultiRenderWebPart_Click(object sender, WebPartClickEventArgs e)
		{
			try
			{
				Server server = Common.GetCurrentServer();

				bool bOneValid = false;
				
				//
				// process only one mailing
				//
				if (CheckAll.SelectedValues.Count == 1)
				{
					string sMailingID = (string)CheckAll.SelectedValues[0];
					Mailing mailing = welnoRen.Model.Common.GetMailing(server, sMailingID);
					bOneValid = true;

					DoRenderAction(e.ClickedItem, mailing.Render);
				}
				else // process multiple mailings
				{
					foreach(string sMailingID in CheckAll.SelectedValues)
					{
						try
						{
							Mailing mailing = welnoRen.Model.Common.GetMailing(server, sMailingID);
							if (!bOneValid)
								bOneValid = true;
						
							DoRenderAction(e.ClickedItem, mailing.Render);
						}
						catch (UnauthorizedAccessException)
						{
						}
					}
				}

				// refresh the state of our Web Part if we've affected at least one mailing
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

		private void DoRenderAction(string action, Render render)
		{
			switch (action)
			{
				case Start:
					// A render that can resume is resumed rather than restarted.
					if (render.CanResume)
						render.Resume();
					else
						render.Start();
					break;
				
				//
				// pause
				//
				case Pause:
					render.Pause();
					break;
				
				//
				// stop
				//
				case Stop:
					render.Stop();
					break;
				
				//
				// stop and delete
				//
				case StopAndDelete:
					// Stop(true) handles the StopAndDelete postback argument produced by the Stop
					// item's client script.
					render.Stop(true);
					break;

				case "_all":
					break;

				// Unknown actions return before RefreshState, so the web part state is not
				// rebuilt.
				default:
					return;
			}

			// update Web Part state
			RefreshState();
		}

		#endregion
	}
}
