/*
 * An Image whose ImageUrl getter ignores any assigned value and always builds the URL from
 * ContentName, through ProjectItemManager.BuildUrl with "image", "file.aspx" and an
 * image/ContentName pair.
 */
using System.Web.UI.WebControls;

namespace welnoRen.UI.Web.Controls
{
	public class ContentPicture : Image
	{
		#region Fields
		protected string _sContentName;
		#endregion

		#region Constructors

		public ContentPicture()
		{
		}

		#endregion

		#region Properties

		public string ContentName
		{
			get {return _sContentName;}
			set {_sContentName = value;}
		}

		public override string ImageUrl
		{
			get
			{
				return ProjectItemManager.BuildUrl(
					"image",
					"file.aspx",
					new string[] {
									 "image", ContentName
								 });
			}
			set
			{
				base.ImageUrl = value;
			}
		}


		#endregion


	}
}
