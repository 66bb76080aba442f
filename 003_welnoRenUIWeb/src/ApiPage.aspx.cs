/*
 * Serves an XML web API over HTTP. Page_Load authenticates the caller from a Basic Authorization
 * header, reads the method query parameter, and Execute dispatches it to one handler per method
 * name. Handlers resolve the account and mailing named in the query string on the current server,
 * act on them, and then write an XML document, a file or nothing. A failure is thrown as an
 * ApiException carrying an HTTP status, or as any other exception, which maps to 500. Page_Load
 * turns it into a status code plus an Error document from GetError, and replies built here share
 * the root element made by GetXml.
 */
namespace welnoRen.UI.Web {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.IO;
	using System.Net;
	using System.Web;
	using System.Web.Security;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Xml;
	using Microsoft.Win32;
	using ActivePlus.Security;
	using ActivePlus.Web;
	using welnoRen.Model;

	public partial class ApiPage : System.Web.UI.Page {
		
		/// <summary>
		/// Carries the HTTP status a handler wants returned; Page_Load reads Code and Message, so
		/// throwing this type ends the request with that status instead of 500.
		/// </summary>
		private class ApiException : Exception {
			private HttpStatusCode _code;
			public ApiException(HttpStatusCode code, string message) : base(message) {
				_code = code;
			}
			public HttpStatusCode Code { get { return _code; } }
		}

		/// <summary>
		/// Runs the whole request: a handler that returns normally leaves the status at 200 with
		/// its own output, while any exception from authentication, dispatch or a handler sets
		/// message and produces an error reply instead.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e) {
			string message = null;
			HttpStatusCode code = HttpStatusCode.OK;

			try {
				if (!Authenticate()) {
					throw new ApiException(HttpStatusCode.Unauthorized, "Unauthorized");
				}
				
				string method = Request.QueryString["method"];
				if (String.IsNullOrEmpty(method)) {
					throw new ApiException(HttpStatusCode.BadRequest, "Require method parameter");
				}
				
				Execute(method);
			}
			catch (ApiException err) {
				code = err.Code;
				message = err.Message;
			}
			catch (Exception err) {
				code = HttpStatusCode.InternalServerError;
				message = err.Message;
			}

			// message stays null only when nothing was thrown; e.g. a missing method parameter
			// gives status 400 with Require method parameter in both the status line and the XML
			// body.
			if (message != null) {
				Response.StatusCode = (int)code;
				// A status line holds one line: an exception's message may hold more ("Parameter name: ...").
				Response.StatusDescription = message.Split('\r', '\n')[0];

				// The challenge header tells the client that Basic credentials are expected, so it
				// can retry with them.
				if (code == HttpStatusCode.Unauthorized) {
					Response.AddHeader("WWW-Authenticate", "Basic realm=\"PELDAREX User Logon\"");
				}

				OutputXml(GetError(message));
			}
		}

		// Attempt to extract user from Authorization header and impersonate them;
		// only standard basic auth is supported...
		private bool Authenticate() {
			string authHeader = Request.Headers["Authorization"];
			if (String.IsNullOrEmpty(authHeader)) {
				return false;
			}

			// Accepts the scheme in any case followed by exactly one token; any other scheme, or
			// extra tokens, fails the match and the request gets 401.
			Match match = Regex.Match(authHeader, @"^Basic\s+(\S+)\s*$", RegexOptions.IgnoreCase);
			if (!match.Success) {
				return false;
			}

			// Bad base64, a failed logon or any other exception in this block returns false, which
			// Page_Load turns into 401.
			try {
				// Extract username and password from header...
				string userPass = Encoding.UTF8.GetString(Convert.FromBase64String(match.Groups[1].Value));
				
				// Splits at the first colon only, so a password may hold colons: bob:a:b gives
				// user bob and password a:b.
				int i = userPass.IndexOf(':');
				if (i < 0) {
					return false;
				}
				
				string username = userPass.Substring(0, i), password = userPass.Substring(i + 1);

				// Check for any domain specified in username, example: DOMAIN\user...
				string domain = null;
				
				// WORK\bob gives domain WORK and user bob; without a backslash domain stays null
				// and the two-argument constructor is used.
				i = username.IndexOf('\\');
				if (i >= 0) {
					domain = username.Substring(0, i);
					username = username.Substring(i + 1);
				}
				
				// Impersonate user for remainder of request (and leave impersonated)...
				WindowsImpersonation impersonation = String.IsNullOrEmpty(domain) ? new WindowsImpersonation(username, password) : new WindowsImpersonation(username, password, domain);
				impersonation.Impersonate();
				
				// Setting the principal lets later code in this request see the logged-on Windows
				// identity as the current user.
				HttpContext.Current.User = new System.Security.Principal.WindowsPrincipal(impersonation.Identity);
			}
			catch (Exception) {
				return false;
			}

			return true;
		}
		
		// Execute API method...
		private void Execute(string method) {
			// Names match case-sensitively, each handler writes its own response, and an unknown
			// name yields 404.
			switch (method) {
				case "serverGetMailings": ServerGetMailings(); break;
				
				case "mailingCreate": MailingCreate(); break;
				case "mailingDelete": MailingDelete(); break;
				case "mailingGetProjectTree": MailingGetProjectTree(); break;
				case "mailingPublishFiles": MailingPublishFiles(); break;
				case "mailingDeleteFiles": MailingDeleteFiles(); break;
				case "mailingGetFile": MailingGetFile(); break;
				case "mailingGetStatus": MailingGetStatus(); break;
				case "mailingSetRender": MailingSetRender(); break;
				case "mailingSetMailer": MailingSetMailer(); break;
				case "mailingQueryStore": MailingQueryStore(); break;
				case "mailingGetSchedule": MailingGetSchedule(); break;
				case "mailingSetSchedule": MailingSetSchedule(); break;

				default: throw new ApiException(HttpStatusCode.NotFound, "Method does not exist");
			} // switch
		}
		

		#region Error and XML stuff...
		
		public XmlDocument GetError(string message) {
			// Start with a basic document, with just an error message...
			XmlDocument doc = GetXml("Error");

			// InnerText escapes the text, so characters such as < or & in an exception message
			// still give well-formed XML.
			XmlElement elem = doc.CreateElement("message");
			elem.InnerText = message;

			doc.DocumentElement.AppendChild(elem);
			
			return doc;
		}

		// Returns the welnoRen.NET XML document, and add the root element and 'type' attribute...
		private XmlDocument GetXml(string type) {
			XmlDocument doc = new XmlDocument();

			// Create and add root element...
			XmlElement root = doc.CreateElement("xemill");
			// type tells the client which kind of reply it got, e.g. Error, Mailings or Status.
			root.SetAttribute("type", type);

			doc.AppendChild(root);

			// Create and add XML declaration...
			XmlNode decl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
			// The declaration must come before the root element, hence InsertBefore rather than a
			// second AppendChild.
			doc.InsertBefore(decl, doc.DocumentElement);

			return doc;
		}

		// Create an XML document from the request, and throw/return errors if needed...
		private XmlDocument GetPostedXml() {
			// If not POST or wrong content type, then throw error...
			string contentType = new ContentType(Request.ContentType).Type;
			// The request method must be exactly POST (case-sensitive), and the parsed media type
			// must equal text/xml ignoring case; anything else gives 400.
			if (String.Compare(Request.RequestType, "POST") != 0 || String.IsNullOrEmpty(contentType) || String.Compare(contentType, "text/xml", true) != 0) {
				throw new ApiException(HttpStatusCode.BadRequest, "Require text/xml post");
			}
			
			// Otherwise, attempt to load document based on posted XML...
			XmlDocument doc;

			try {
				doc = new XmlDocument();
				// With no resolver, external DTDs and entities named in the posted XML are not
				// fetched.
				doc.XmlResolver = null;
				doc.Load(new StreamReader(Request.InputStream, Encoding.UTF8));
			}
			catch (XmlException err) {
				// Malformed XML becomes 400 here rather than the 500 that any other exception
				// would get in Page_Load.
				throw new ApiException(HttpStatusCode.BadRequest, err.Message);
			}

			return doc;
		}

		#endregion


		#region Request helper methods...

		// Get the Account object from the current request...
		private Account GetAccountFromRequest() {
			string account = Request.QueryString["account"];
			if (String.IsNullOrEmpty(account)) {
				throw new ApiException(HttpStatusCode.BadRequest, "Require account parameter");
			}

			Server server = Common.GetCurrentServer();
			// Any name absent from the server's Accounts gets this same 404.
			if (!server.Accounts.ContainsKey(account)) {
				throw new ApiException(HttpStatusCode.NotFound, "Account not found or denied");
			}

			return server.Accounts[account];
		}

		// Get the Mailing object from the current request...
		private Mailing GetMailingFromRequest() {
			string mailing = Request.QueryString["mailing"];
			if (String.IsNullOrEmpty(mailing)) {
				throw new ApiException(HttpStatusCode.BadRequest, "Required mailing parameter");
			}
			
			Server server = Common.GetCurrentServer();
			// Checks run in order: mailing parameter, then account parameter and account lookup,
			// then mailing existence.
			Account account = GetAccountFromRequest();

			// Throw error if mailing does not exist...
			if (!account.Mailings.ContainsKey(mailing)) {
				throw new ApiException(HttpStatusCode.NotFound, "Mailing not found or denied");
			}
			
			// We're done...
			return account.Mailings[mailing];
		}

		// Write XML document to the response...
		private void OutputXml(XmlDocument doc) {
			Response.ContentType = "text/xml; charset=utf-8";

			// Disposing the writer flushes the indented XML to the response.
			using (XmlTextWriter writer = new XmlTextWriter(Response.OutputStream, Encoding.UTF8)) {
				writer.Formatting = Formatting.Indented;
				doc.Save(writer);
			}
		}

		// Returns mime type from system registry...
		private static string GetFileMimeType(string filename) {
			// e.g. report.HTML gives .html, which is looked up under HKEY_CLASSES_ROOT for its
			// Content Type value.
			string ext = Path.GetExtension(filename).ToLower();
			RegistryKey key = Registry.ClassesRoot.OpenSubKey(ext);
			if (key != null) {
				string mime = key.GetValue("Content Type") as string;
				if (mime != null) {
					return mime;
				}
			}
			
			// If we got here, no Content Type registry entry for filetype, so assume downloadable binary...
			return "application/octet-stream";
		}

		#endregion


		/// <summary>
		/// Lists every account on the current server with its mailings nested inside, each as an
		/// element with a name attribute.
		/// </summary>
		private void ServerGetMailings() {
			Server server = Common.GetCurrentServer();
			XmlDocument doc = GetXml("Mailings");

			foreach (Account account in server.Accounts.Values) {
				XmlElement acct = doc.CreateElement("account");
				acct.SetAttribute("name", account.Name);
				doc.DocumentElement.AppendChild(acct);

				// Add mailings for this account...
				foreach (Mailing mailing in account.Mailings.Values) {
					XmlElement elem = doc.CreateElement("mailing");
					elem.SetAttribute("name", mailing.Name);
					acct.AppendChild(elem);
				}
			}

			OutputXml(doc);
		}

		private void MailingCreate() {
			string mailing = Request.QueryString["mailing"];
			if (String.IsNullOrEmpty(mailing)) {
				throw new ApiException(HttpStatusCode.BadRequest, "Require mailing parameter");
			}

			Account account = GetAccountFromRequest();
			// Only an existing mailing name becomes 400; other failures from CreateMailing reach
			// Page_Load as 500. Success writes no body, so the client sees 200.
			try {
				account.CreateMailing(mailing);
			}
			catch (welnoRen.Model.Exceptions.MailingExistsException) {
				throw new ApiException(HttpStatusCode.BadRequest, "Mailing already exists");
			}
		}

		private void MailingDelete() {
			Account account = GetAccountFromRequest();

			string mailing = Request.QueryString["mailing"];
			if (String.IsNullOrEmpty(mailing)) {
				throw new ApiException(HttpStatusCode.BadRequest, "Require mailing parameter");
			}

			// Unlike MailingCreate, the account is resolved before the mailing parameter is
			// checked.
			account.DeleteMailing(mailing);
		}

		private void MailingGetProjectTree() {
			XmlDocument project = GetMailingFromRequest().GetProjectTree();
			OutputXml(project);
		}

		private void MailingPublishFiles() {
			Mailing mailing = GetMailingFromRequest();
			string contentType = new ContentType(Request.ContentType).Type;
			IList<PublishFile> files = new List<PublishFile>();

			// This compare is case-sensitive, unlike the text/xml check in GetPostedXml.
			if (String.IsNullOrEmpty(contentType) || String.Compare(contentType, "multipart/form-data") != 0) {
				throw new ApiException(HttpStatusCode.BadRequest, "Require multipart/form-data post");
			}
			
			// All parts are read into memory before any is written, so one part without a filename
			// rejects the whole upload and nothing is published.
			for (int i = 0, count = Request.Files.Count; i < count; i++) {
				HttpPostedFile file = Request.Files[i];
				string name = file.FileName;
				int length = (int)file.InputStream.Length;

				if (String.IsNullOrEmpty(name)) {
					throw new ApiException(HttpStatusCode.BadRequest, "Require filename attribute");
				}

				byte[] bytes = new byte[length];
				file.InputStream.Read(bytes, 0, length);

				PublishFile publish = new PublishFile(bytes, name);
				files.Add(publish);
			}
			
			// A post with no file parts succeeds without touching the mailing.
			if (files.Count > 0) {
				mailing.WriteFile(files);
			}
		}
		
		private void MailingDeleteFiles() {
			Mailing mailing = GetMailingFromRequest();

			// There can be multiple file attributes, each its own name=value in the raw query string...
			MatchCollection matches = Regex.Matches(Request.ServerVariables["QUERY_STRING"], @"(?:\A|&)file=([^&]+)");
			IList<string> paths = new List<string>();

			// The regex matches each file= at the start or after an ampersand, so repeated values
			// stay separate; e.g. file=a.html&file=img%2Fb.png gives a.html and img/b.png after
			// UTF-8 decoding.
			foreach (Match match in matches) {
				paths.Add(System.Web.HttpUtility.UrlDecode(match.Groups[1].Value, Encoding.UTF8));
			}
			
			if (paths.Count > 0) {
				mailing.DeleteFilesOrFolders(paths);
			}
		}

		private void MailingGetFile() {
			Mailing mailing = GetMailingFromRequest();
			
			string filename = Request.QueryString["file"];
			if (String.IsNullOrEmpty(filename)) {
				throw new ApiException(HttpStatusCode.BadRequest, "Require file parameter");
			}
			
			// The MIME type comes from the requested name's extension, not from the file contents.
			string mime = GetFileMimeType(filename);
			byte[] bytes = mailing.ReadExistingFile(filename);

			// null means the file was not found; an empty array is an existing empty file, sent as
			// 200 with no body and no disposition header.
			if (bytes == null) {
				throw new ApiException(HttpStatusCode.NotFound, "File not found");
			}

			Response.ContentType = mime;
			if (bytes.Length > 0) {
				// Path.GetFileName drops folders, e.g. img/b.png is offered for download as b.png.
				Response.AddHeader("Content-Disposition", "attachment; filename=\"" + Path.GetFileName(filename) + "\"");
				Response.BinaryWrite(bytes);
			}
		}

		private void MailingGetStatus() {
			Mailing mailing = GetMailingFromRequest();
			XmlDocument doc = GetXml("Status");

			XmlElement elem = doc.CreateElement("render");
			// Both statuses are written with ToString, render first and then mailer.
			elem.InnerText = mailing.Render.Status.ToString();
			doc.DocumentElement.AppendChild(elem);
			
			elem = doc.CreateElement("mailer");
			elem.InnerText = mailing.Mailer.Status.ToString();
			doc.DocumentElement.AppendChild(elem);
			
			OutputXml(doc);
		}

		private void MailingSetRender() {
			Mailing mailing = GetMailingFromRequest();
			string action = Request.QueryString["action"];
			
			if (String.IsNullOrEmpty(action)) {
				throw new ApiException(HttpStatusCode.BadRequest, "Require action parameter");
			}

			// Actions match case-insensitively, so Start and START work too; render takes four
			// actions, while MailingSetMailer takes only start and stop.
			switch (action.ToLower()) {
				case "start": mailing.Render.Start(); break;
				case "stop": mailing.Render.Stop(); break;
				case "pause": mailing.Render.Pause(); break;
				case "resume": mailing.Render.Resume(); break;
				default: throw new ApiException(HttpStatusCode.BadRequest, "Invalid action parameter");
			}
		}
		
		private void MailingSetMailer() {
			Mailing mailing = GetMailingFromRequest();
			string action = Request.QueryString["action"];
			
			if (String.IsNullOrEmpty(action)) {
				throw new ApiException(HttpStatusCode.BadRequest, "Require action parameter");
			}

			switch (action.ToLower()) {
				case "start": mailing.Mailer.Start(); break;
				case "stop": mailing.Mailer.Stop(); break;
				default: throw new ApiException(HttpStatusCode.BadRequest, "Invalid action parameter");
			}
		}

		private void MailingQueryStore() {
			Mailing mailing = GetMailingFromRequest();
			XmlDocument request = GetPostedXml();

			// The posted document is passed on as a string, and the store's reply is sent
			// unchanged.
			XmlDocument doc = mailing.QueryStore(request.OuterXml);
			OutputXml(doc);
		}

		private void MailingGetSchedule() {
			XmlDocument schedule = GetMailingFromRequest().Schedule.RawXml;
			OutputXml(schedule);
		}

		private void MailingSetSchedule() {
			Mailing mailing = GetMailingFromRequest();
			XmlDocument schedule = GetPostedXml();
			
			// The whole posted document replaces the schedule's XML; success returns no body.
			mailing.Schedule.RawXml = schedule;
		}
	}
}
