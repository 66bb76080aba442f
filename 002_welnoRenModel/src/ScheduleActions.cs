namespace welnoRen.Model
{
	/// <summary>
	/// ScheduleActions identifies the type of actions that a schedule performs on the mailings the schedule is associated with when active.
	/// </summary>
	[System.Flags]
	public enum ScheduleActions : short
	{
		/// <summary>
		/// ScheduleActions.None identifies that the schedule should not perform any actions on the mailings when active.
		/// </summary>
		None = 1, 
		/// <summary>
		/// ScheduleActions.Render identifies that a schedule should render the mailings when the schedule is active.
		/// </summary>
		Render = 2, 
		/// <summary>
		/// ScheduleActions.Send identifies that a schedule should send the mailings when the schedule is active. The engine ignores the send action if the Render Status is not completed. 
		/// </summary>
		Send = 4,
		/// <summary>
		/// ScheduleActions.RenderAndSend renders the mailings and then sends them.
		/// </summary>
		RenderAndSend = Render | Send

	}
}
