/*
 * Reads branding from brand.xml in the server's bin directory once, in the constructor, and
 * exposes it through read-only properties. The file is read only under a ServiceProvider license
 * and only if it exists. Its branding applies only when an optional user regex matches the current
 * principal's name. Otherwise every field keeps its default, and the properties fall back to
 * resource strings or built-in values. Empty required label attributes end construction with an
 * ApplicationException.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using welnoRen.Model.Exceptions;
using welnoRen.Resources;

namespace welnoRen.Model
{
	/// <summary>
	/// This class defines the branding for the product.
	/// </summary>
    public sealed class PrivateLabel
	{
		private const string LabelElement = "label";
		private const string ThemeElement = "theme";
		private const string CopyrightElement = "copyright";
		private const string CopyrightCustomValueElement = "customValue";
        private const string DisplayFavoriteIconElement = "displayFavoriteIcon";
		private const string LogoAttribute = "logoUrl";
		private const string CanChangeThemeAttribute = "canChange";
		private const string SloganAttribute = "slogan";
		private const string ValueAttribute = "value";
		private const string WebSiteAttribute = "website";
		private const string VisibleAttribute = "visible";
        private const string RegExFilterUserAttribute = "regExFilterUser";
		
		private readonly string xmlFileName;
        private readonly string labelName;
		private readonly string labelWebSite;
		private readonly string theme;
		private readonly string logoUrl;
		private readonly string slogan;
		private readonly string copyrightHtmlValue;
		private readonly bool canChangeTheme;
		private readonly bool hideCopyright;
        private readonly bool displayFavIcon;
        private readonly bool useRegexFilterUser;
        private readonly Server server;

        internal PrivateLabel(Server server)
		{
            this.server = server;
            xmlFileName = Path.Combine(Server.BinDirectory, "brand.xml");
            displayFavIcon = true;
            canChangeTheme = true;
            hideCopyright = false;
            theme = null;

			// Load up the XML file when this object is instanciated.
			if (server.License.Level == Level.ServiceProvider && XmlFile.Exists)
			{
				// Load XML document with brand settings.
				XmlDocument doc = new XmlDocument();
				// With no resolver, loading does not fetch external DTDs or entities.
				doc.XmlResolver = null;
				try
				{
				    doc.Load(xmlFileName);
				}
				catch (UnauthorizedAccessException)
				{
	                // Denied read access is reported as AccessDeniedException for the file. Other
	                // load errors, such as malformed XML, propagate unchanged.
	                throw new AccessDeniedException(new FileInfo(xmlFileName));
				}

				// Without a default brand node, nothing from the file is applied and every default
				// stays.
				XmlNode node = doc.SelectSingleNode("xemill[@type=\"brandConfig\"]/brand[@name=\"default\"]");
				if (node != null)
                {
				    bool filterUser = true;
                    string regExFilter = ((XmlElement) node).GetAttribute(RegExFilterUserAttribute);
                    // GetAttribute returns an empty string for a missing attribute, so the filter
                    // is on only when the attribute has text.
                    useRegexFilterUser = !string.IsNullOrEmpty(regExFilter);
                    if (useRegexFilterUser && regExFilter != null)
                    {
                        Regex reg = new Regex(regExFilter, RegexOptions.IgnoreCase);
                        // The match ignores case and is unanchored, so the pattern may match
                        // anywhere in the identity name. A non-match leaves every branding field
                        // at its default.
                        filterUser = reg.IsMatch(Thread.CurrentPrincipal.Identity.Name);
                    }

                    if (filterUser)
					{
						// Load product info.
						XmlElement oElem = node.SelectSingleNode(LabelElement) as XmlElement;
						if (oElem == null)
						{
							throw new ApplicationException("Label node must exist.");
						}

                        // Product name.
						labelName = oElem.GetAttribute(ValueAttribute);
						if (labelName.Length == 0)
						{
                            throw new ApplicationException("Label name cannot be empty.");
						}

                        // Web Site.
						labelWebSite = oElem.GetAttribute(WebSiteAttribute);
						if (labelWebSite.Length == 0)
						{
							throw new ApplicationException("Label website cannot be empty.");
						}

                        // Logo Url.
						logoUrl = oElem.GetAttribute(LogoAttribute);
						// Slogan below has no such check. A missing slogan is stored as an empty
						// string, so Slogan then returns an empty string instead of the resource
						// text.
						if (logoUrl.Length == 0)
						{
							throw new ApplicationException("Label logo cannot be empty.");
						}
						
                        // Slogan.
						slogan = oElem.GetAttribute(SloganAttribute);

						// Load theme.
                        XmlElement oElem1 = node.SelectSingleNode(ThemeElement) as XmlElement;
						// Without a theme element, the theme stays null and can still be changed.
						// With one, only an exact "false" in canChange locks it.
						if (oElem1 != null)
						{
							theme = oElem1.GetAttribute(ValueAttribute);

							// Permissions.
							canChangeTheme = oElem1.GetAttribute(CanChangeThemeAttribute) != "false";
						}

						// Load copyright info.
						XmlElement oElem2 = node.SelectSingleNode(CopyrightElement) as XmlElement;
						if (oElem2 != null)
						{
							// Hide copyright or not?
							hideCopyright = oElem2.GetAttribute(VisibleAttribute) == "false";

							// Custom copyright?
							XmlElement oElem3 = oElem2.SelectSingleNode(CopyrightCustomValueElement) as XmlElement;
							if (oElem3 != null)
							{
								copyrightHtmlValue = oElem3.InnerText;
							}
						}
						else
						{
							// Hide by default.
							hideCopyright = true;
						}

					    // Fav icon.
					    XmlElement oElem4 = node.SelectSingleNode(DisplayFavoriteIconElement) as XmlElement;
					    if (oElem4 != null)
					    {
                            // Only an exact "true" shows the icon.
                            displayFavIcon = oElem4.GetAttribute(ValueAttribute) == "true";
					    }
					    else
					    {
					        displayFavIcon = false;
					    }
					}
				}
			}
		}

        /// <summary>
        /// File info to brand XML file.
        /// </summary>
	    internal FileInfo XmlFile
	    {
	        // A new FileInfo is created on each call, so Exists reflects the disk when the
	        // constructor checks it.
	        get { return new FileInfo(xmlFileName); }
        }

		/// <summary>Gets the product web site.</summary>
        public string WebSite
		{
			get 
			{
			    // Null means branding was not applied, because a loaded website is never empty.
			    if (labelWebSite == null)
				{
                    return Resource.GetString("ProductWebSite");
				}
				else
				{
					return labelWebSite;
				}
			}
		}

		/// <summary>Can the HTML theme be modified.</summary>
		public bool CanChangeTheme
		{
			get { return canChangeTheme; }
		}
				
		/// <summary>
		/// Should we show the copywright?
		/// </summary>
		public bool HideCopyright
		{
			get { return hideCopyright; }
		}

        /// <summary>
        /// Gets the HTML theme.
        /// </summary>
        public string Theme
        {
            get
            {
                // An empty theme value from the file falls back to DefaultTheme, just like a
                // missing one.
                if (string.IsNullOrEmpty(theme))
                {
                    return DefaultTheme;
                }

                return theme;
            }
        }

        /// <summary>
        /// Gets the default theme.
        /// </summary>
        public string DefaultTheme
        {
            get { return "BasicBlue"; }
        }

		/// <summary>Gets the logo URL.</summary>
		public string LogoUrl
		{
			get 
			{ 
			    // Null means branding was not applied, because a loaded logo URL is never empty.
			    if (logoUrl == null)
			    {
			        return "~/images/logo.gif"; 
                }
			    else
			    {
			        return logoUrl;
			    }
			}
		}
		
		/// <summary>Gets the product slogan.</summary>
		public string Slogan
		{
			get
			{
                if (slogan == null)
				{
                    return Resource.GetString("ProductSlogan");
				}
				else
				{
					return slogan;
				}
			}
		}

		/// <summary>Gets the HTML text to show the copyright.</summary>
		public string CopyrightHtmlValue
		{
			get { return copyrightHtmlValue; }
		}

        /// <summary>
        /// Gets whether or not to display the favorite icon.
        /// </summary>
	    public bool DisplayFavIcon
	    {
	        get { return displayFavIcon; }
        }

		/// <summary>Gets the window title text for the product.</summary>
		public string Caption
		{
			get
			{
				StringBuilder sb = new StringBuilder();
                // For name N, slogan S and a not-for-resale license, the result is "N - S - "
                // followed by the NotForResell text. The slogan part reads the field, so the
                // resource slogan is never added when branding is off.
                sb.Append(Name);
				if (!string.IsNullOrEmpty(slogan))
				{
					sb.Append(" - ");
					sb.Append(slogan);
				}

				// Usage or not!
				if (server.License.NotForResell)
				{
                    sb.Append(" - ");
                    sb.Append(Resource.GetString("NotForResell"));
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// Returns the name of the product.
		/// </summary>
        public string Name
		{
			get 
			{
			    // Null means branding was not applied, because a loaded name is never empty.
			    if (labelName == null)
			    {
			        return Resource.GetString("ProductName"); 
                }
			    else
			    {
			        return labelName;
			    }
			}
		}

        internal bool UseRegExFilterUser
        {
            // True whenever the brand node holds a non-empty filter, whether or not the current
            // user matched it.
            get { return useRegexFilterUser; }
        }
    }
}
