/*
 * Serves raw content for a mailing project, picking a handler from the case-insensitive "type"
 * query value: stored HTTP content, a queue message as an .eml download, a content image file,
 * script text drawn as a GIF, a file addressed relative to the referring page, or the first file
 * of personalized content. Each handler writes bytes straight to the response instead of rendering
 * page markup. Several handlers find the mailing from the referring page's query string rather
 * than the current request. Drawn script images are kept in the ASP.NET cache with a sliding 20
 * minutes, so repeat requests skip the drawing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.Caching;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using ActivePlus.Web;
using welnoRen.Model;
using welnoRen.Model.Contents;
using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web.Controls;
using HttpUtility = System.Web.HttpUtility;
using Image = welnoRen.UI.Web.Constants.Image;

namespace welnoRen.UI.Web 
{
	public class @file : ProjectPageBase 
	{
		protected void Page_PreInit(object sender, EventArgs e)
 		{
 			// PreInit is the only point where a page theme can be set, and clearing it keeps theme
 			// processing out of responses that carry only file bytes.
 			Theme = string.Empty;
		}

		protected void Page_Init(object sender, EventArgs e)
		{
			// A missing type returns before anything is written, and a type that matches no case
			// below also produces no output.
			var type = Request.QueryString["type"];

			if (type == null)
				return;

            switch (type.ToLower())
			{
				case "http":
					GetHttpContent();
					break;
				case "folder":
					GetEml();
					break;
				case "image":
				{
					var contentName = Request.QueryString["image"];
					if (string.IsNullOrEmpty(contentName)) return;
					// The image parameter names a content item of the current mailing, whose file
					// on disk is streamed with the item's own content type.
					var content = Mailing.Contents[contentName];
					var file = content.GetFileInfo(Mailing);

					GetContentImage(file, content.ContentType);
					break;
				}
				case "script":
				{
                    // The code parameter is UTF-8 decoded first, so the image shows the decoded
                    // text.
                    var codeParam = HttpUtility.UrlDecode(Request.QueryString["code"], Encoding.UTF8);
                    GetScript(codeParam);
					break;
				}
                case "rel":
                {
                    GetRelativeContent();
                    break;
                }
                case "personalizedimage": {
                    GetPersonalizedImage();
                    break;
                }
            }
		}

		/// <summary>
		/// Fetches the data of the HTTP content named by the q parameter and writes it. Undefined
		/// content types go out as an attachment so the browser offers a download, while audio,
		/// image, text and video are shown inline. A COMException from the fetch goes to the iframe
		/// error handler.
		/// </summary>
		private void GetHttpContent()
		{
			try
			{
				HttpContentBytes content = ((HttpContent)Mailing.Contents[Request.QueryString["q"]]).GetData(Mailing);

				switch (content.ContentType.GetContentType())
				{
					case ContentTypeType.Undefined:
						Response.ContentType = content.ContentType.Type;
						Response.AddHeader("Content-Disposition", "attachment");
						break;
					case ContentTypeType.Audio:
					case ContentTypeType.Image:
					case ContentTypeType.Text:
					case ContentTypeType.Video:
						Response.ContentType = content.ContentType.Type;
						Response.AddHeader("Content-Disposition", "inline");
						break;
				}

				// The data is written whichever branch ran; for any category not listed, no
				// content type or disposition is set.
				Response.BinaryWrite(content.Data);
			}
			catch (COMException exc)
			{
				Common.RedirectIFrameError(exc);
			}
		}

		/// <summary>
		/// Streams the whole file, from offset 0 for file.Length bytes, with the given type and an
		/// inline disposition, then flushes so the bytes are sent at once.
		/// </summary>
		private void GetContentImage(FileInfo file, string contentType)
		{
			Response.ContentType = contentType;
			Response.AddHeader("Content-Disposition", "inline");
			Response.WriteFile(file.FullName, 0, file.Length);
			Response.Flush();		
		}

		/// <summary>
		/// Exports one queue message. The id value selects the folder and msg selects the message,
		/// and both go through int.Parse, so a missing or non-numeric value throws. The buffer is
		/// sent as message/rfc822 under the name message.eml.
		/// </summary>
		private void GetEml()
		{
			Folder folder = Mailing.FolderFactory.GetFolderById(int.Parse(Request.QueryString["id"]));
			var messageId = int.Parse(Request.QueryString["msg"]);

			byte[] buffer = folder.GetMessage(messageId).GetBuffer();

			Response.ContentType = "message/rfc822";
			WebUtility.Download(buffer, "message.eml");
		}

		/// <summary>
		/// Draws the text in an 8-point monospace font on a pale yellow background with a two-grey
		/// border, encodes it as GIF and caches the bytes under the text's hash code. The 50 by 30
		/// bitmap only supplies a Graphics for measuring; the final image gets the measured size
		/// plus padding. Null or empty text writes nothing.
		/// </summary>
		private void GetScript(string code)
		{
			if (string.IsNullOrEmpty(code)) return;

			string scriptHashKey = code.GetHashCode().ToString();

			if (Cache[scriptHashKey] == null)
			{
				using (var font = new Font(FontFamily.GenericMonospace.Name, 8.0f, FontStyle.Regular))
				using (var bmp = new Bitmap(50, 30))
				{
					SizeF stringSize;

					using (var graphics = Graphics.FromImage(bmp))
						stringSize = graphics.MeasureString(code, font);

					// The measured size is truncated to int, then one pixel of padding goes on
					// each side, so a measurement of 37.6 by 13.2 becomes 39 by 15.
					var adjustedSize = AdjustSize((int) stringSize.Width, (int) stringSize.Height, 1);

					using (var img = new Bitmap(bmp, adjustedSize))
					{
						using (var g = Graphics.FromImage(img))
						{
							g.Clear(Color.FromArgb(255, 255, 206));
                            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
							using (Pen darkPen = new Pen(Color.FromArgb(198, 198, 198)))
							{
								// The top and left edges use RGB 198 grey and stop one pixel
								// short, while the right and bottom edges use the deeper RGB 132
								// grey over their full length.
								g.DrawLine(darkPen, new Point(0, 0), new Point(img.Width - 2, 0));
								g.DrawLine(darkPen, new Point(0, 0), new Point(0, img.Height - 2));
							}

							using (Pen lightPen = new Pen(Color.FromArgb(132, 132, 132)))
							{
								g.DrawLine(lightPen, new Point(img.Width - 1, 0), new Point(img.Width - 1, img.Height - 1));
								g.DrawLine(lightPen, new Point(0, img.Height - 1), new Point(img.Width - 1, img.Height - 1));
							}

							g.DrawString(code, font, Brushes.Black, 1, 1);

							using (var ms = new MemoryStream())
							{
								img.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
								// Sliding expiry with no absolute limit, so each read of the key
								// pushes its removal back by 20 minutes.
								Cache.Add(scriptHashKey, ms.GetBuffer(), null, Cache.NoAbsoluteExpiration, new TimeSpan(0, 20, 0),
								          CacheItemPriority.AboveNormal, null);
								ms.Close();
							}
						}
					}
				}
			}

			Response.ContentType = "image/gif";
			Response.AddHeader("Content-Disposition", "inline");
			var codeSnippet = (byte[]) Cache[scriptHashKey];
			Response.OutputStream.Write(codeSnippet, 0, codeSnippet.Length);
		}

		/// <summary>
		/// Padding goes on both sides of each dimension, so 10 by 5 with padding 1 gives 12 by 7.
		/// </summary>
		private static Size AdjustSize(int width, int height, int padding)
		{
			return new Size(width + padding*2, height + padding*2);
		}

		/// <summary>
		/// Serves a file that previewed content references by path. The referring page's query
		/// identifies the mailing and, for relative paths, the content whose folder the path starts
		/// from. A name containing an ASP-style &lt;% ... %&gt; block is answered with the script
		/// placeholder icon instead.
		/// </summary>
		private void GetRelativeContent()
		{
            string filename = HttpUtility.UrlDecode(Request.QueryString["q"], Encoding.UTF8);

		    if (Regex.IsMatch(filename, "<%[^>]*%>")) {
		        GetContentImage(new FileInfo(Server.MapPath(Image.PictureScriptIcon)), "image/gif");
		        return;
		    }

            // Without a referrer the mailing cannot be found, so nothing is written.
            Uri url = Request.UrlReferrer;

            if (url == null || filename == null) return;

            Mailing currentMailing = Common.GetCurrentMailing(ActivePlus.Web.HttpUtility.UrlDecode(url.Query));

		    Response.AddHeader("Content-Disposition", "inline");

            // The type is derived from the file name and the mailing's render charset, and it is
            // set only for browsers other than Internet Explorer.
            if (!Common.CurrentBrowserIsIE())
                Response.ContentType = WebUtility.GetContentType(filename, currentMailing.Render.Charset.Name).Type;

		    string directory = null;
            // A leading slash or backslash anchors the path at the project directory. Any other
            // path resolves against the folder of the content named by the referrer's q parameter,
            // and only when that file exists.
            if (filename.StartsWith("/") || filename.StartsWith("\\")) {
                directory = Common.GetCurrentMailing(Request.UrlReferrer.Query).ProjectDirectory;
            } else {
                var contentFileInfo = currentMailing.Contents[GetContentName(url)].GetFileInfo(currentMailing);
                if (contentFileInfo != null && contentFileInfo.Exists && contentFileInfo.Directory != null)
                    directory = contentFileInfo.Directory.FullName;
            }

		    // If there is no directory, or the path leaves it, the response carries only the
		    // disposition header.
		    if (directory != null) {
		        string path = GetPathInDirectory(directory, filename);
		        if (path != null)
		            Response.WriteFile(path);
		    }

		    Response.Flush();
		}

		/// <summary>
		/// Resolves relativePath under directory and returns the full path only if it stays inside,
		/// otherwise null. Leading separators are trimmed so Path.Combine does not treat the path
		/// as rooted. With a base of C:\proj, "/img/a.gif" gives C:\proj\img\a.gif, while
		/// "../x.txt" gives C:\x.txt and returns null. The trailing separator on the prefix keeps
		/// C:\proj2 from matching.
		/// </summary>
		private static string GetPathInDirectory(string directory, string relativePath)
		{
		    string baseDir = Path.GetFullPath(directory);
		    string fullPath = Path.GetFullPath(Path.Combine(baseDir, relativePath.TrimStart('/', '\\')));
		    string prefix = baseDir.EndsWith(Path.DirectorySeparatorChar.ToString())
		        ? baseDir
		        : baseDir + Path.DirectorySeparatorChar;
		    return fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
		}

        /// <summary>
        /// Writes the bytes of the first file of the personalized content named by q, in the
        /// mailing found from the referrer's query; no content type is set here.
        /// </summary>
        private void GetPersonalizedImage()
        {
            Mailing currentMailing = Common.GetCurrentMailing(Request.UrlReferrer.Query);
            string contentName = HttpUtility.UrlDecode(Request.QueryString["q"], Encoding.UTF8);

            PersonalizedContent content = (PersonalizedContent)currentMailing.Contents[contentName];

            List<PersonalizedContentFile> files = (List<PersonalizedContentFile>)content.GetFiles(currentMailing);

            Response.BinaryWrite(files[0].GetBytes());

            Response.Flush();
        }

        /// <summary>
        /// Reads the q parameter of another URL by building an HttpRequest over that URL's query
        /// string, then UTF-8 decodes it.
        /// </summary>
        private static string GetContentName(Uri uri)
        {
            HttpRequest contentRequest = new HttpRequest(null, uri.ToString(), uri.Query);
            return HttpUtility.UrlDecode(contentRequest["q"], Encoding.UTF8);
        }
    }
}
