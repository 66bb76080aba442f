/*
 * Works out an account's permissions once, when the object is built, from the rights XML that the
 * server's mailer returns for the account name. Each right is a "right" element whose type
 * attribute names it; it counts as granted only when its text is exactly "allowed". Some
 * permissions are stored directly, some are also gated by the server's tracking license, and the
 * rest are derived from others. All fields are read-only, so rights that change later are not seen
 * by this object.
 */
using System;
using System.Xml;

namespace welnoRen.Model
{
	public sealed class Security
	{
		private const string TypeAttributeName = "type";
		private const string AllowedAttributeName = "allowed";

		private const string ViewProjectAttributeValue = "view project";
		private const string ViewQueuesAttributeValue = "view queues";
		private const string ViewTrackingAttributeValue = "view tracking";
		private const string CreateAttributeValue = "create";
		private const string ModifyProjectAttributeValue = "modify project";
		private const string ModifyTrackingAttributeValue = "modify tracking";
		private const string ModifyQueuesAttributeValue = "modify queues";
		private const string ModifyMailerAttributeValue = "modify mailer";

		private readonly Boolean viewMailings;
		private readonly Boolean viewQueues;
		private readonly Boolean viewTracking;
		private readonly Boolean viewSchedule;
		private readonly Boolean viewLog;
		private readonly Boolean viewRules;
		private readonly Boolean create;
		private readonly Boolean mailer;
		private readonly Boolean modifyQueues;
		private readonly Boolean modifyMailings;
		private readonly Boolean clearLog;
		private readonly Boolean modifyTracking;

		internal Security(Account account)
		{
			if (account == null)
				throw new ArgumentNullException("account");

			// The rights are read from the node that the selector string "xemill type=\"Rights\""
			// finds under the returned document; if that node is missing, the root is null.
			XmlHelper helper = new XmlHelper(account.OwnerServer.MilMailer.GetRights(account.Name), "xemill type=\"Rights\"");
			XmlNode rights = helper.RootNode;

			create = GetRight(rights, CreateAttributeValue);
			Boolean hasTrackingLicense = account.OwnerServer.License.Tracking;

			viewMailings = GetRight(rights, ViewProjectAttributeValue);
			viewQueues = GetRight(rights, ViewQueuesAttributeValue);
			// Both tracking rights also need the server's tracking license; without it they are
			// false whatever the XML says.
			viewTracking = GetRight(rights, ViewTrackingAttributeValue) && hasTrackingLicense;

			// Viewing the log follows viewing queues, and viewing rules follows viewing mailings;
			// neither has its own right.
			viewLog = viewQueues;
			viewRules = viewMailings;
			mailer = GetRight(rights, ModifyMailerAttributeValue);
			modifyQueues = GetRight(rights, ModifyQueuesAttributeValue);
			modifyMailings = GetRight(rights, ModifyProjectAttributeValue);
			modifyTracking = GetRight(rights, ModifyTrackingAttributeValue) && hasTrackingLicense;

			clearLog = modifyQueues;
			// The schedule is visible only when all three rights (view mailings, mailer, modify
			// queues) are granted.
			viewSchedule = viewMailings && mailer && modifyQueues;
		}

		public Boolean ViewMailings
		{
			get { return viewMailings; }
		}

		public Boolean ViewRules
		{
			get { return viewRules; }
		}

		public Boolean ViewQueues
		{
			get { return viewQueues; }
		}

		public Boolean ViewTracking
		{
			get { return viewTracking; }
		}

		public Boolean ViewScheduledTasks
		{
			get { return viewSchedule; }
		}

		public Boolean ViewLog
		{
			get { return viewLog; }
		}

		/// <summary>
		/// Not read from the rights XML; it is true for every account.
		/// </summary>
		public Boolean ChangeThemes
		{
			get { return true; }
		}

		public Boolean ModifyMailings
		{
			get { return modifyMailings; }
		}

		public Boolean ModifyQueues
		{
			get { return modifyQueues; }
		}

		public Boolean ClearLog
		{
			get { return clearLog; }
		}

		public Boolean ModifyTracking
		{
			get { return modifyTracking; }
		}

		public Boolean Mailer
		{
			get { return mailer; }
		}

		/// <summary>
		/// Rendering has no right of its own and follows modifyQueues, as ClearLog does.
		/// </summary>
		public Boolean Render
		{
			get { return modifyQueues; }
		}

		public Boolean CreateMailings
		{
			get { return create; }
		}

		/// <summary>
		/// A missing right element, or any text other than "allowed" (the comparison is
		/// case-sensitive), gives false.
		/// </summary>
		private static Boolean GetRight(XmlNode rights, String rightType)
		{
			XmlNode right = rights.SelectSingleNode(String.Format("right[@{0}=\"{1}\"]", TypeAttributeName, rightType));
			if (right == null)
				return false;

			return String.Compare(right.InnerText, AllowedAttributeName) == 0;
		}
	}
}
