/*
 * Builds a connection-string picker in the browser from a tree of groups read out of an embedded
 * XML resource. LoadGroups turns nested group elements into ConnectionStringGroup objects, each
 * optionally holding a ConnectionString whose schema has {0}, {1}… placeholders plus an ordered
 * list of parameter captions. Render writes an indented select list and client script. Choosing an
 * option builds one text box per caption, and the OK button fills the placeholders in order and
 * writes the result into the client element whose id is CallerID. Schema and captions travel
 * together in each option value, separated by ValueSeparator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using ActivePlus.Text;


namespace welnoRen.UI.Web.Controls
{
	public sealed class ConnectionStringBuilder
		: WebControl
	{
		#region Constants

		/// <summary>
		/// Extra &amp;nbsp; count per nesting level: top groups get 0, children 3, grandchildren 6.
		/// </summary>
		private const int Indentation = 3;
		public const string TableID = "tblDataSources";
		private const string ListID = "lstDataSources";
		private const string InputControlName = "test";
		/// <summary>
		/// The backslash-escaped quotes are needed because this markup is emitted inside a
		/// double-quoted JavaScript string, and the name must equal InputControlName so that
		/// validate finds every box.
		/// </summary>
		private const string InputControl = "<input type=\\\"text\\\" cols=\\\"20\\\" name=\\\"test\\\">";
		private const string ValueSeparator = "@@@@@";

		#endregion

		#region Members

		private IList<ConnectionStringGroup> _oGroups;
		private string _sCallerID;
		private string _sCssClass;

		#endregion

		#region Static methods

		/// <summary>
		/// Loads connection string default groups.
		/// </summary>
		/// <returns>The loaded standard groups.</returns>
		public static IList<ConnectionStringGroup> LoadGroups()
		{
			IList<ConnectionStringGroup> oReturn;

			Type oType = typeof(ConnectionStringBuilder);
			// The embedded XML is parsed anew on each call under a lock on the type, and a
			// throwaway builder collects the top-level groups, so each caller gets its own list.
			lock (oType)
			{
				XmlDocument oDoc = new XmlDocument();
				oDoc.LoadXml(welnoRen.UI.Web.Controls.Resources.Controls.ConnectionStringBuilderFile);
				ConnectionStringBuilder oBuilder = new ConnectionStringBuilder();
				XmlNode oRoot = oDoc.SelectSingleNode("root");
				if (oRoot != null)
				{
					AddGroup(oBuilder, null, oRoot);
				}
				oReturn = oBuilder.Groups;
			}
			return oReturn;
		}
		/// <summary>
		/// Recursive walk in which each group element under parentNode becomes a group attached to
		/// parentGroup, or to the builder's top level when parentGroup is null. Its nested group
		/// elements are then visited the same way.
		/// </summary>
		private static void AddGroup(ConnectionStringBuilder current, ConnectionStringGroup parentGroup, XmlNode parentNode)
		{
			HttpServerUtility oUtility = HttpContext.Current.Server;
			XmlNodeList oGroupList = parentNode.SelectNodes("group");
			if (oGroupList != null)
			{
				foreach (XmlNode groupNode in oGroupList)
				{
					string sName = groupNode.Attributes["name"] == null ? null : groupNode.Attributes["name"].Value;
					// Icon paths in the XML are application-relative, so "~/" is prefixed before
					// resolving.
					string sIconUrl = groupNode.Attributes["iconurl"] == null ? null : Common.UrlResolve("~/" + groupNode.Attributes["iconurl"].Value);
					ConnectionStringGroup oGroup = new ConnectionStringGroup(sName, sIconUrl);
					if (parentGroup != null)
						parentGroup.Groups.Add(oGroup);
					else
						current.Groups.Add(oGroup);

					// Only groups with a value attribute get a ConnectionString; the others act as
					// headings whose options carry an empty value.
					string sSchema = groupNode.Attributes["value"] == null ? null : groupNode.Attributes["value"].Value;
					if (sSchema != null)
					{
						List<ConnectionStringParameter> oList = new List<ConnectionStringParameter>();
						XmlNodeList oParamList = groupNode.SelectNodes("parameter");
						if (oParamList == null)
							continue;
						foreach (XmlNode paramNode in oParamList)
						{
							// Each parameter element is expected to have a name attribute, and
							// document order sets the placeholder index, so the first caption
							// fills {0}.
							string sCaption = paramNode.Attributes["name"].Value;
							oList.Add(new ConnectionStringParameter(sCaption, null));
						}
						ConnectionString oConnection = new ConnectionString(sSchema, oGroup);
						oConnection.Parameters = oList;
						oGroup.ConnectionString = oConnection;
					}
					// HasChildNodes is also true for parameter or text children; the recursive
					// call then finds no group elements and adds nothing.
					if (groupNode.HasChildNodes)
					{
						AddGroup(current, oGroup, groupNode);
					}
				}
			}
		}

		#endregion

		#region Constructor

		public ConnectionStringBuilder()
		{
			_oGroups = new List<ConnectionStringGroup>();
		}

		#endregion

		#region Properties

		public static string ValidationControls
		{
			get
			{
				// Uses the same escaping as InputControl because this markup is also placed in a
				// JavaScript string; validate() is the script function that Render emits.
				return "<input type=\\\"button\\\" value=\\\"" + welnoRen.Resources.Resource.GetString("Ok") + "\\\" onclick=\\\"validate()\\\">";
			}
		}

		/// <summary>
		/// Kept in a plain field rather than the base style, so it is not restored from view state
		/// and is written only as the class of the inner parameter table.
		/// </summary>
		public override string CssClass
		{
			get { return _sCssClass; }
			set { _sCssClass = value; }
		}
		/// <summary>
		/// Client id of the element that receives the finished string. It is written unescaped into
		/// the script, and nothing is filled if no such element exists.
		/// </summary>
		public string CallerID
		{
			get { return _sCallerID; }
			set { _sCallerID = value; }
		}

		public IList<ConnectionStringGroup> Groups
		{
			get { return _oGroups; }
			set { _oGroups = value; }
		}

		public bool HasGroups
		{
			get { return _oGroups != null && _oGroups.Count > 0; }
		}

		#endregion

		#region Overriden methods

		protected override void Render(HtmlTextWriter writer)
		{
			// With no groups the control renders nothing, not even the script.
			if (!HasGroups)
				return;

			writer.WriteLine();

			writer.WriteLine("<script language=\"javascript\">");

			writer.WriteLine("function setFocus() {");
			writer.WriteLine("\tdocument.getElementById(\"" + ListID + "\").focus();");
			writer.WriteLine("}");

			writer.WriteLine("function setValue(val) {");
			writer.WriteLine("\tvar tbl = document.getElementById(\"" + TableID + "\");");
			writer.WriteLine("\tclearRows(tbl);");
			writer.WriteLine("\tvar array = getParameters(val);");
			writer.WriteLine("\tif(array != null) {");
			// addRows must run first to create empty rows; addValues then gives each row a caption
			// cell and a text-box cell.
			writer.WriteLine("\t\taddRows(tbl, array);");
			writer.WriteLine("\t\taddValues(tbl, array);");
			writer.WriteLine("\t}");
			writer.WriteLine("\tvar conString = getConnectionString();");
			writer.WriteLine("\tif(conString != null && conString.length > 0)");
			writer.WriteLine("\t\taddValidationButton(tbl, array);");
			// The table is shown when the option has captions or any non-empty value, and hidden
			// for heading options whose value is empty.
			writer.WriteLine("\ttbl.style.visibility = (array != null || conString.length > 0) ? 'visible' : 'hidden';");
			writer.WriteLine("}");

			writer.WriteLine("function validate() {");
			writer.WriteLine("\tvar tbl = document.getElementById(\"" + TableID + "\");");
			writer.WriteLine("\tif(tbl != null) {");
			writer.WriteLine("\t\tvar elems = document.getElementsByName(\"" + InputControlName + "\")");
			writer.WriteLine("\t\tvar connectString = getConnectionString();");
			writer.WriteLine("\t\tconnectString = getSchema(connectString);");
			// Text boxes come back in document order, so box i replaces "{i}"; JavaScript replace
			// with a string pattern changes only the first occurrence of each placeholder.
			writer.WriteLine("\t\tfor(var i = 0; i < elems.length; i++) {");
			writer.WriteLine("\t\t\tvar sToRep = \"{\" + i + \"}\";");
			writer.WriteLine("\t\t\tconnectString = connectString.replace(sToRep , elems[i].value);");
			writer.WriteLine("\t\t}");
			writer.WriteLine("\t\tvar control = document.getElementById(\"" + CallerID + "\");");
			writer.WriteLine("\t\tif(control != null)");
			writer.WriteLine("\t\t\tcontrol.value = connectString;");
			writer.WriteLine("\t}");
			writer.WriteLine("}");

			writer.WriteLine("function getConnectionString() {");
			writer.WriteLine("\tvar select = document.getElementById(\"" + ListID + "\");");
			writer.WriteLine("\treturn select.options[select.selectedIndex].value;");
			writer.WriteLine("}");

			writer.WriteLine("function addValidationButton(table, array) {");
			writer.WriteLine("\tvar row = table.insertRow(table.rows.length);");
			writer.WriteLine("\tfor(var j = 0; j < 2; j++) {");
			writer.WriteLine("\t\tvar cell = row.insertCell(j);");
			writer.WriteLine("\t\tif(j==1)");
			writer.WriteLine("\t\t\tcell.innerHTML = \"" + ValidationControls + "\";");
			writer.WriteLine("\t}");
			writer.WriteLine("}");

			writer.WriteLine("function addValues(table, array) {");
			writer.WriteLine("\tfor(var i = 0; i < array.length; i++) {");
			writer.WriteLine("\t\tvar row = table.rows[i];");
			writer.WriteLine("\t\tfor(var j = 0; j < 2; j++) {");
			writer.WriteLine("\t\t\trow.insertCell(j);");
			writer.WriteLine("\t\t}");
			writer.WriteLine("\t\trow.cells[0].innerHTML = array[i];");
			writer.WriteLine("\t\trow.cells[1].innerHTML = \"" + InputControl + "\";");
			writer.WriteLine("\t}");
			writer.WriteLine("}");

			writer.WriteLine("function clearRows(table) {");
			writer.WriteLine("\twhile(table.rows.length > 0) {");
			writer.WriteLine("\t\ttable.deleteRow(0);");
			writer.WriteLine("\t}");
			writer.WriteLine("}");

			writer.WriteLine("function addRows(table, array) {");
			writer.WriteLine("\tfor(var i = 0; i < array.length; i++) {");
			writer.WriteLine("\t\ttable.insertRow(0);");
			writer.WriteLine("\t}");
			writer.WriteLine("}");

			writer.WriteLine("function getParameters(val) {");
			writer.WriteLine("\tif(val != null && val.length > 0) {");
			writer.WriteLine("\t\tvar posSep = val.lastIndexOf(\"" + ValueSeparator + "\");");
			writer.WriteLine("\t\tif(posSep != -1) {");
			// The separator length is baked into the script so that substr starts right after it;
			// for the example value, the captions part "Server,Database" splits into two.
			writer.WriteLine("\t\t\tvar pos = posSep + " + ValueSeparator.Length.ToString() + ";");
			writer.WriteLine("\t\t\treturn val.substr(pos, val.length - pos).split(\",\");");
			writer.WriteLine("\t\t}");
			writer.WriteLine("\t\treturn null;");
			writer.WriteLine("\t}");
			writer.WriteLine("}");

			// getSchema returns the value unchanged when it has no separator, as for options whose
			// connection string has no parameters.
			writer.WriteLine("function getSchema(val) {");
			writer.WriteLine("\tif(val != null && val.length > 0) {");
			writer.WriteLine("\t\tvar pos = val.lastIndexOf(\"" + ValueSeparator + "\");");
			writer.WriteLine("\t\tif(pos != -1)");
			writer.WriteLine("\t\t\treturn val.substr(0, pos);");
			writer.WriteLine("\t\telse");
			writer.WriteLine("\t\t\treturn val;");
			writer.WriteLine("\t}");
			writer.WriteLine("}");

			writer.WriteLine("</script>");

			writer.WriteBeginTag("table");
			writer.WriteAttribute("border", "0");
			writer.WriteAttribute("height", "0px");
			writer.Write(HtmlTextWriter.TagRightChar);

			writer.WriteFullBeginTag("tr");
			writer.WriteBeginTag("td");
			writer.WriteAttribute("align", "center");
			writer.Write(HtmlTextWriter.TagRightChar);
			writer.WriteBeginTag("select");
			writer.WriteAttribute("size", "15");
			// onchange passes the chosen option's value to setValue, which rebuilds the parameter
			// table.
			writer.WriteAttribute("onchange", "setValue(this.options[selectedIndex].value);");
			writer.WriteAttribute("id", ListID);
			writer.Write(HtmlTextWriter.TagRightChar);
			// Groups are written depth-first, so each heading is followed by its subgroups and the
			// flat list reads as an indented tree.
			foreach (ConnectionStringGroup group in Groups)
			{
				RenderGroup(writer, group, 0);
			}
			writer.WriteLine();
			writer.WriteEndTag("select");
			writer.WriteLine();
			writer.WriteEndTag("td");
			writer.WriteLine();
			writer.WriteEndTag("tr");

			writer.WriteBeginTag("tr");
			writer.WriteAttribute("valign", "bottom");
			writer.Write(HtmlTextWriter.TagRightChar);
			writer.WriteFullBeginTag("td");
			writer.WriteLine();
			writer.WriteBeginTag("table");
			writer.WriteAttribute("height", "0px");
			// This table starts empty and is filled by the client script; its id must match
			// TableID as used in setValue and validate.
			writer.WriteAttribute("id", TableID);
			if (CssClass != null)
				writer.WriteAttribute("class", CssClass);
			writer.Write(HtmlTextWriter.TagRightChar);
			writer.WriteEndTag("table");
			writer.WriteLine();
			writer.WriteEndTag("td");
			writer.WriteLine();
			writer.WriteEndTag("tr");

			writer.WriteLine();

			writer.WriteEndTag("table");
		}
		private static void RenderGroup(HtmlTextWriter writer, ConnectionStringGroup parent, int iIndent)
		{
			writer.WriteLine();
			// Open tag
			writer.WriteBeginTag("option");
			// Write connection string
			if (parent.HasConnectionString)
			{
				RenderConnectionString(writer, parent.ConnectionString);
			}
			else
			{
				writer.WriteAttribute("value", "");
			}
			writer.Write(HtmlTextWriter.TagRightChar);
			// Indentation uses &nbsp; entities because ordinary leading spaces in option text are
			// collapsed.
			writer.WriteLine(StringUtility.Repeat("&nbsp;", iIndent));
			// Write group name
			writer.Write(parent.Name);
			
			// Write subgroups
			if (parent.HasGroups)
			{
				foreach (ConnectionStringGroup group in parent.Groups)
				{
					RenderGroup(writer, group, iIndent + Indentation);
				}
			}
		}
		private static void RenderConnectionString(HtmlTextWriter writer, ConnectionString connectionString)
		{
			// Parameters must not be null here. With captions, the value is the schema, then the
			// separator, then the captions joined by commas; with an empty list it is the schema
			// alone, which the script treats as having no parameters.
			if (connectionString.Parameters.Count > 0)
			{
				StringBuilder oBuilder = new StringBuilder();
				foreach (ConnectionStringParameter parameter in connectionString.Parameters)
				{
					if (oBuilder.Length == 0)
					{
						oBuilder.Append(connectionString.Schema);
						oBuilder.Append(ValueSeparator);
					}
					else oBuilder.Append(',');
					oBuilder.Append(parameter.Caption);
				}
				writer.WriteAttribute("value", oBuilder.ToString());
			}
			else writer.WriteAttribute("value", connectionString.Schema);
		}

		#endregion
	}

	/// <summary>
	/// Node of the group tree; Groups is created in the constructor and never replaced, so
	/// HasGroups needs no null check.
	/// </summary>
	public sealed class ConnectionStringGroup
	{
		#region Members

		private readonly IList<ConnectionStringGroup> _groups;
		private ConnectionString _connectionString;
		private string _name;
		private readonly string _iconUrl;

		#endregion

		#region Constructors

		public ConnectionStringGroup(string groupName, string iconUrl)
		{
			_groups = new List<ConnectionStringGroup>();
			_name = groupName;
			_iconUrl = iconUrl;
		}
		public ConnectionStringGroup(string groupName)
			: this(groupName, null)
		{
		}

		#endregion

		#region Properties

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		public string IconUrl
		{
			get { return _iconUrl; }
		}
		public ConnectionString ConnectionString
		{
			get { return _connectionString; }
			set { _connectionString = value; }
		}
		public IList<ConnectionStringGroup> Groups
		{
			get { return _groups; }
		}

		public bool HasConnectionString
		{
			get { return _connectionString != null; }
		}
		public bool HasGroups
		{
			get { return _groups.Count > 0; }
		}

		#endregion
	}

	public sealed class ConnectionString
	{
		#region Members

		private readonly string _sIconUrl;
		private readonly string _sSchema;
		private readonly ConnectionStringGroup _oGroup;
		private IList<ConnectionStringParameter> _oParameters;

		#endregion

		#region Constructors

		public ConnectionString(string schema, IList<ConnectionStringParameter> parameters, ConnectionStringGroup group, string iconUrl)
		{
			_sSchema = schema;
			_oParameters = parameters;
			_oGroup = group;
			_sIconUrl = iconUrl;
		}
		public ConnectionString(string schema, ConnectionStringGroup group)
			: this(schema, null, group, null)
		{
		}

		#endregion

		#region Properties

		public ConnectionStringGroup Group
		{
			get { return _oGroup; }
		}
		public string Schema
		{
			get { return _sSchema; }
		}
		public string IconUrl
		{
			// Falls back to the owning group's icon when none was given; the two-argument
			// constructor always leaves it null, so Group must then be set.
			get { return _sIconUrl ?? Group.IconUrl; }
		}
		public IList<ConnectionStringParameter> Parameters
		{
			get { return _oParameters; }
			set { _oParameters = value; }
		}

		#endregion
	}

	public sealed class ConnectionStringParameter
	{
		#region Members

		private string _caption;
		private readonly string _tag;

		#endregion

		#region Constructor

		public ConnectionStringParameter(string caption, string tag)
		{
			_caption = caption;
			_tag = tag;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Caption is shown beside its text box and joined with commas into the option value, so a
		/// comma inside it would be read by getParameters as a split.
		/// </summary>
		public string Caption
		{
			get { return _caption; }
			set { _caption = value; }
		}
		public string Tag
		{
			get { return _tag; }
		}

		#endregion
	}
}
