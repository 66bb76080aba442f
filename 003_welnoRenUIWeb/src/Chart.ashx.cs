/*
 * Sends a PNG chart image from the system temp folder, named by the id query value, then deletes
 * the file so each image is served once. A missing file gives 404.
 */
namespace welnoRen.UI.Web {
	using System.IO;
	using System.Web;
	using System.Web.Caching;
	using System.Text;
	using global::ComponentArt.Web.Visualization.Charting;
	using System.Web.Services;
	using Resources = welnoRen.Resources.Resource;

	[WebService(Namespace = "http://tempuri.org/")]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
	public class Chart : IHttpHandler  {

		public void ProcessRequest(HttpContext context) {
			try {
				context.Response.ContentType = "image/png";
				// Path.GetFileName keeps only the last segment of id, e.g. a/b gives b.png in the
				// temp folder.
				string filename = Path.GetFileName(context.Request.QueryString["id"]) + ".png";
				string fullname = Path.Combine(Path.GetTempPath(), filename);

				byte[] bimg = File.ReadAllBytes(fullname);
				context.Response.BinaryWrite(bimg);

				File.Delete(fullname);
			}
			catch (FileNotFoundException) {
				throw new HttpException(404, Resources.GetString("Http404"));
			}
		}
		
		public bool IsReusable {
			get { return true; }
		}
	}
}
