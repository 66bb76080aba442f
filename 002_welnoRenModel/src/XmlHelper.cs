using System;
using System.IO;
using System.Xml;
using welnoRen.Model.Tracking;
using ActivePlus.Text;
using ActivePlus.Web;

namespace welnoRen.Model
{
	/// <summary>
	/// Wraps one root node and resolves simple slash-separated paths under it, optionally creating
	/// missing nodes.
	/// </summary>
	public sealed class XmlHelper : ICloneable
	{
		private XmlNode _root;
		internal const String TrueValue = "yes";
		internal const String FalseValue = "no";
		internal const String DeprecatedTrueValue = "1";
		internal const String DeprecatedFalseValue = "0";

		public XmlHelper(XmlNode node)
		{
			_root = node;
		}

		/// <summary>
		/// A null argument leaves the root null, and every lookup then returns null.
		/// </summary>
		public XmlHelper(Object xml)
		{
			if (xml == null)
				return;
			// Accepts a string or a byte array; any other type throws InvalidCastException.
			_root = GetXmlDocFromObject(xml);
		}

		public XmlHelper(Object xml, String xPathSelectNode)
			: this(xml)
		{
			// Narrows the root to the selected node; if it is not found the root becomes null.
			_root = this.GetNode(xPathSelectNode);
		}



		#region Static helper methods
		public XmlDocument Document
		{
			// Works for both a document root and a node inside a document.
			get { return _root as XmlDocument ?? _root.OwnerDocument; }
		}

		public XmlNode RootNode
		{
			get { return _root; }
			set { _root = value; }
		}

		#region Static helper methods
		/// <summary>
		/// Malformed XML and empty byte arrays both yield a document holding only a declaration,
		/// not an exception.
		/// </summary>
		internal static XmlDocument GetXmlDocFromObject(Object xml)
		{
			XmlDocument xmlDoc;
			try
			{
				xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				xmlDoc.PreserveWhitespace = true; // No limpiar espacios extra en los Load

				if (xml.GetType() == typeof(String))
					xmlDoc.LoadXml((String)xml);
				else
				{
					byte[] data = (byte[])xml;
					if (data.Length == 0)
					{
						return CreateEmptyXml();
					}
					using (System.IO.Stream stream = new MemoryStream(data))
					{
						xmlDoc.Load(stream);
						stream.Close();
					}
				}
			}
			catch (XmlException)
			{
				xmlDoc = CreateEmptyXml();
			}
			return xmlDoc;
		}

		/// <summary>
		/// Document with an XML declaration and no root element, so nothing can be added under it.
		/// </summary>
		internal static XmlDocument CreateEmptyXml()
		{
			XmlDocument doc = new XmlDocument();
			doc.PreserveWhitespace = true; // No limpiar espacios extra en los Load

			doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null)); // Unicode seguro
			return doc;
		}

		/// <summary>
		/// Position of the named field among the fields/field children, counting from 0; -1 when
		/// absent. The name match is case-sensitive.
		/// </summary>
		internal static Int32 GetFieldIndex(XmlElement resultElement, String field)
		{
			Int32 index = -1;
			XmlElement fieldsElement = resultElement.SelectSingleNode("fields") as XmlElement;
			if (fieldsElement == null)
				return index;

			XmlNodeList fieldNodes = fieldsElement.SelectNodes("field");
			if (fieldNodes == null || fieldNodes.Count == 0)
				return index;

			for (Int32 i = 0; i < fieldNodes.Count; i++)
			{
				String tField = ((XmlElement)fieldNodes[i]).InnerText;
				if (String.Compare(field, tField) == 0)
				{
					index = i;
					break;
				}
			}

			return index;
		}

		internal static String GetFirstRowValue(XmlElement resultElement, String field)
		{
			Int32 index = GetFieldIndex(resultElement, field);
			// An absent field gives position()=0, which matches nothing, so the result is null.
			String xPath = String.Format("rows/row/value[position()={0}]", index + 1); // El +1 es para que cuente desde 1
			XmlElement element = resultElement.SelectSingleNode(xPath) as XmlElement;
			
			if (element == null)
				return null;
			
			return element.InnerText;
		}

		/// <summary>
		/// Accepts "yes"/"no" and the older "1"/"0", case-sensitive; any other text gives the
		/// default.
		/// </summary>
		internal static Boolean GetBoolValue(String value, Boolean defaultValue)
		{
			if (value == null)
				return defaultValue;

			if (value == TrueValue || value == DeprecatedTrueValue) 
				return true;

			if (value == FalseValue || value == DeprecatedFalseValue) 
				return false;

			return defaultValue;
		}

		internal static DateTime GetDateTimeValue(XmlNode value)
		{
			XmlElement element = value as XmlElement;
			if (element == null)
				return DateTime.MinValue;

			String type = element.GetAttribute("type");
			if (type == null || String.Compare(type, "DateTime") != 0)
				return DateTime.MinValue;

			// Throws FormatException when the element is typed DateTime but its text is not a
			// valid XML date.
			return XmlConvert.ToDateTime(element.InnerText, XmlDateTimeSerializationMode.Utc);
		}

		#endregion

		/// <summary>
		/// Attributes[0] is the element name; the remaining items are name="value" pairs. A
		/// malformed pair returns null after the element is already created but before it is
		/// attached.
		/// </summary>
		private XmlNode CreateNode(XmlNode ParentNode, String[] Attributes)
		{
			if (ParentNode == null || Attributes == null || Attributes.Length == 0 || String.IsNullOrEmpty(Attributes[0]))
				return null;

			XmlNode Node = this.Document.CreateNode(XmlNodeType.Element, Attributes[0], String.Empty);

			// Crear atributo y añadírselo al nodo
			int i;
			// Walks the pairs from last to first, skipping index 0, which holds the name.
			for (i = Attributes.Length; --i > 0; )
			{
				String[] Parts = Attributes[i].Split(new char[] { '=' }, 2);
				if (Parts.Length != 2)
					return null;
				Parts[1] = Parts[1].Trim(new char[] { '"' });

				XmlNode Child = this.Document.CreateNode(XmlNodeType.Attribute, Parts[0], null);
				Child.Value = Parts[1];
				Node.Attributes.SetNamedItem(Child);
			}
			// El retorno no es un clon del creado, por lo que para cualquier operación que no se _GetChildNode hay que añadir el retorno al árbol
			// XML de alguna manera: AppendChild, InsertAfter, InsertBefore, ReplaceChild, Save
			return ParentNode.AppendChild(Node);
		}

		// XPath a usar:
		// 1a adición: body[@type="html"]/links/linkNode
		// 2a adición: body[@type="plain"]/links/linkOtherNode
		// En ambos casos se tienen que conservar los 3 nodos
		private XmlNode _GetChildNode(XmlNode ParentNode, String[] Attributes, Boolean Create)
		{
			// Finds the first child whose name matches exactly and whose listed attributes all
			// match, ignoring case in the values; creates it if allowed.
			if ((ParentNode == null) || (Attributes == null) || (Attributes.Length == 0))
				return null;

			XmlNode ChildNode = null;

			foreach (XmlNode Node in ParentNode.ChildNodes)
			{
				bool AttrMatch = true;

				if (String.Compare(Node.Name, Attributes[0], false) == 0)
				{
					int i;
					for (i = Attributes.Length; --i > 0; )
					{
						String[] Parts = Attributes[i].Split(new char[] { '=' }, 2);
						if (Parts.Length != 2)
							return null;
						// Values are HTML-decoded before the compare, but CreateNode stores them
						// undecoded, so an encoded value is written as typed.
						Parts[1] = HttpUtility.HtmlDecode(Parts[1].Trim(new char[] { '"' }));

						XmlNode Att = Node.Attributes.GetNamedItem(Parts[0]);
						if ((Att == null) || (String.Compare(Att.Value, Parts[1], true) != 0))
						{
							AttrMatch = false;
							break;
						}
					}

					if (AttrMatch)
					{
						ChildNode = Node;
						break;
					}
				}
			}

			// Creation appends the new element to ParentNode as its last child.
			if (ChildNode == null && Create)
				ChildNode = CreateNode(ParentNode, Attributes);

			return ChildNode;
		}

		/// <summary>
		/// Returns the node whose xpath is equal to 
		/// </summary>
		/// <param name="xPath"></param>
		/// <returns></returns>
		public XmlElement GetElement(string xPath)
		{
			return this.GetElement(xPath, false);
		}

		/// <summary>
		/// Returns the node whose xpath is equal to 
		/// </summary>
		/// <param name="xPath"></param>
		/// <returns></returns>
		public XmlElement GetElement(string xPath, Boolean create)
		{
			return this.GetNode(xPath, create) as XmlElement;
		}

		public XmlNode GetNode(String xPath)
		{
			return GetNode(xPath, false);
		}

		/// <summary>
		/// Each step is one element name plus optional name="value" filters separated by spaces,
		/// not full XPath. With Create set, every missing step along the path is made.
		/// </summary>
		public XmlNode GetNode(String xPath, Boolean Create)
		{
			if (RootNode == null)
				return null;

			if (String.IsNullOrEmpty(xPath))
				return RootNode;

			XmlNode Node = RootNode;
			// SplitQ is used to split the path here and each step below.
			foreach (String Part1 in xPath.SplitQ("/"))
			{
				XmlNode tmpNode;
				if ((tmpNode = this._GetChildNode(Node, Part1.SplitQ(" "), Create)) == null)
					return null;
				Node = tmpNode;
			}
			return Node;
		}

		public void MoveUp(XmlNode node)
		{
			Move(node, MoveDirection.Up);
		}

		public void MoveDown(XmlNode node)
		{
			Move(node, MoveDirection.Down);
		}

		/// <summary>
		/// Removes the first node on the path; a missing node is ignored.
		/// </summary>
		public void Delete(string xPath)
		{
			XmlNode node = GetNode(xPath);
			if (node != null)
			{
				node.ParentNode.RemoveChild(node);
			}
		}

		#region Reconstruir
		/// <summary>
		/// Elimina los nodos que cuelgan de el nodo especificado
		/// </summary>
		/// <param name="xPath">Nodo raíz a reconstruir</param>
		/// <returns>Nodo raíz reconstruido</returns>
		public XmlNode Rebuild(String xPath)
		{
			// Deletes only the first match, then creates the node again empty and appended last
			// among its siblings.
			this.Delete(xPath);
			return this.GetNode(xPath, true);
		}
		#endregion

		#region Mover
		/// <summary>
		/// Moves a direct child of the root one step; at the first or last position it does
		/// nothing. A node that is not a child throws.
		/// </summary>
		private void Move(XmlNode node, MoveDirection direction)
		{
			int index = GetNodeIndex(RootNode, node);
			if (index == -1)
				throw Common.ResourceException("ErrNodeIndexNotFound");
			if (direction == MoveDirection.Down)
			{
				if (index < RootNode.ChildNodes.Count - 1)
				{
					// The node is moved, not copied, since it already belongs to the tree.
					RootNode.InsertAfter(node, RootNode.ChildNodes[index + 1]);
				}
			}
			else
			{
				if (index > 0 && index <= RootNode.ChildNodes.Count - 1)
				{
					RootNode.InsertBefore(node, RootNode.ChildNodes[index - 1]);
				}
			}
		}

		private static int GetNodeIndex(XmlNode parentNode, XmlNode node)
		{
			int index = 0;
			foreach (XmlNode child in parentNode.ChildNodes)
			{
				if (child.Equals(node))
					return index;
				index++;
			}
			return -1;
		}
		#endregion
		#endregion

		#region GetValue
		public static string ConvertToXmlUtcDate(DateTime dt)
		{
			return XmlConvert.ToString(dt, XmlDateTimeSerializationMode.Utc);
		}

		/// <summary>
		/// Tries XML format first, then culture-dependent parsing; text that neither accepts gives
		/// DateTime.MinValue instead of an exception.
		/// </summary>
		public static DateTime ConvertFromXmlUtcDate(string s)
		{
			DateTime res;
			try
			{
				res = XmlConvert.ToDateTime(s, XmlDateTimeSerializationMode.Utc);
			}
			catch (FormatException)
			{
				if (!DateTime.TryParse(s, out res))
					res = DateTime.MinValue;
			}
			return res;
		}

		/// <summary>
		/// Busca el nodo especificado por el xPath y retorna el valor que contiene.
		/// </summary>
		/// <param name="xPath">
		/// Descripción de la ruta del nodo utilizando XPath.
		/// </param>
		/// <param name="defValue">
		/// Valor a retornar en caso de que no encuentre el nodo especificado en la ruta XPath.
		/// </param>
		/// <returns>
		/// Retorna el valor contenido en el nodo especificado en la ruta XPath.
		/// </returns>
		public Boolean GetValue(String xPath, Boolean defValue)
		{
			// The empty path returns the root itself, so its whole text is parsed.
			XmlNode Node = this.GetNode(xPath, false);
			if (Node != null)
				return GetBoolValue(Node.InnerText, defValue);
			return defValue;
		}

		/// <summary>
		/// Busca el nodo especificado por el xPath y retorna el valor que contiene.
		/// </summary>
		/// <param name="xPath">
		/// Descripción de la ruta del nodo utilizando XPath.
		/// </param>
		/// <param name="defValue">
		/// Valor a retornar en caso de que no encuentre el nodo especificado en la ruta XPath.
		/// </param>
		/// <returns>
		/// Retorna el valor contenido en el nodo especificado en la ruta XPath.
		/// </returns>
		public Char GetValue(String xPath, Char defValue)
		{
			// An empty node text gives the default.
			String value = this.GetValue(xPath, defValue.ToString());
			return String.IsNullOrEmpty(value) ? defValue : value[0];
		}

		/// <summary>
		/// Busca el nodo especificado por el xPath y retorna el valor que contiene.
		/// </summary>
		/// <param name="xPath">
		/// Descripción de la ruta del nodo utilizando XPath.
		/// </param>
		/// <param name="defValue">
		/// Valor a retornar en caso de que no encuentre el nodo especificado en la ruta XPath.
		/// </param>
		/// <returns>
		/// Retorna el valor contenido en el nodo especificado en la ruta XPath.
		/// </returns>
		public Int32 GetValue(String xPath, Int32 defValue)
		{
			int val;
			XmlNode Node = this.GetNode(xPath, false);
			if (Node == null)
				return defValue;
			// Unparsable text or a value out of range gives the default.
			if (!Int32.TryParse(Node.InnerText, out val))
				return defValue;

			return val;
		}
		/// <summary>
		/// Busca el nodo especificado por el xPath y retorna el valor que contiene.
		/// </summary>
		/// <param name="xPath">
		/// Descripción de la ruta del nodo utilizando XPath.
		/// </param>
		/// <param name="defValue">
		/// Valor a retornar en caso de que no encuentre el nodo especificado en la ruta XPath.
		/// </param>
		/// <returns>
		/// Retorna el valor contenido en el nodo especificado en la ruta XPath.
		/// </returns>
		public UInt32 GetValue(String xPath, UInt32 defValue)
		{
			uint val;
			XmlNode Node = this.GetNode(xPath, false);
			if (Node == null)
				return defValue;
			if (!UInt32.TryParse(Node.InnerText, out val))
				return defValue;
			return val;
		}

		/// <summary>
		/// Busca el nodo especificado por el xPath y retorna el valor que contiene.
		/// </summary>
		/// <param name="xPath">
		/// Descripción de la ruta del nodo utilizando XPath.
		/// </param>
		/// <param name="defValue">
		/// Valor a retornar en caso de que no encuentre el nodo especificado en la ruta XPath.
		/// </param>
		/// <returns>
		/// Retorna el valor contenido en el nodo especificado en la ruta XPath.
		/// </returns>
		public Int64 GetValue(String xPath, Int64 defValue)
		{
			long val;
			XmlNode Node = this.GetNode(xPath, false);
			if (Node == null)
				return defValue;
			if (!Int64.TryParse(Node.InnerText, out val))
				return defValue;

			return val;
		}

		/// <summary>
		/// Busca el nodo especificado por el xPath y retorna el valor que contiene.
		/// </summary>
		/// <param name="xPath">
		/// Descripción de la ruta del nodo utilizando XPath.
		/// </param>
		/// <param name="defValue">
		/// Valor a retornar en caso de que no encuentre el nodo especificado en la ruta XPath.
		/// </param>
		/// <returns>
		/// Retorna el valor contenido en el nodo especificado en la ruta XPath.
		/// </returns>
		public DateTime GetValue(String xPath, DateTime defValue)
		{
			XmlNode Node = this.GetNode(xPath, false);
			DateTime retVal = defValue;

			if (Node == null)
				return retVal;

			try
			{
				// Convert.ToDateTime throws FormatException on bad text, which leaves the default.
				retVal = Convert.ToDateTime(Node.InnerText);
			}
			catch (FormatException)
			{
				// A pesar de que es un cast de String -> DateTime siempre que haya error estrictamente tendría que saltar FormatException
			}
			return retVal;
		}

		/// <summary>
		/// Busca el nodo especificado por el xPath y retorna el valor que contiene.
		/// </summary>
		/// <param name="xPath">
		/// Descripción de la ruta del nodo utilizando XPath.
		/// </param>
		/// <param name="defValue">
		/// Valor a retornar en caso de que no encuentre el nodo especificado en la ruta XPath.
		/// </param>
		/// <returns>
		/// Retorna el valor contenido en el nodo especificado en la ruta XPath.
		/// </returns>
		public String GetValue(String xPath, String defValue)
		{
			XmlNode Node = this.GetNode(xPath, false);
			if (Node == null)
				return defValue;
			return Node.InnerText;
		}
		#endregion

		#region SetValue
		/// <summary>
		/// Modifica el valor o crea el nodo, con el valor indicado por parámetro, según la ruta XPath especificada.
		/// </summary>
		/// <param name="xPath">
		/// Ruta que especifica el nodo a modificar.
		/// </param>
		/// <param name="nodeValue">
		/// Valor que contendra el nodo.
		/// </param>
		/// <param name="Create">
		/// Indica si se debe o no crear nodo en caso de no encontrarlo.
		/// </param>
		/// <remarks>
		/// En caso de no localizar el nodo, se puede indicar si se desea crear
		/// tanto el nodo que contendra el valor como los que no existan en la
		/// ruta o no crear el nodo y retornar el método retorne empty.
		/// <para>
		/// Ej: 
		///     xmlDocument.LoadXml("
		///         <?xml version="1.0" encoding="UTF-8"?>
        ///         <level1>
        ///             <level2 />
        ///         </level1>
        ///     ");
        /// </para>
        /// <para>
        ///     SetNode("level2/level3", "dato", true) -> Crea el nodo level3 bajo level2 = dato.
        /// </para>
        /// <para>
        ///     SetNode("level2/level3", "dato", false) -> No hace nada ya que level3 no existe dentro de level2.
		/// </para>
		/// </remarks>
		public void SetValue(String xPath, Boolean nodeValue, Boolean Create)
		{
			// Written as "yes" or "no", the values GetBoolValue accepts.
			this.SetValue(xPath, nodeValue ? TrueValue : FalseValue, Create);
		}
		/// <summary>
		/// Modifica el valor o crea el nodo, con el valor indicado por parámetro, según la ruta XPath especificada.
		/// </summary>
		/// <param name="xPath">
		/// Ruta que especifica el nodo a modificar.
		/// </param>
		/// <param name="nodeValue">
		/// Valor que contendra el nodo.
		/// </param>
		/// <param name="Create">
		/// Indica si se debe o no crear nodo en caso de no encontrarlo.
		/// </param>
		/// <remarks>
		/// En caso de no localizar el nodo, se puede indicar si se desea crear
		/// tanto el nodo que contendra el valor como los que no existan en la
		/// ruta o no crear el nodo y retornar el método retorne empty.
		/// <para>
		/// Ej: 
		///     xmlDocument.LoadXml("
		///         <?xml version="1.0" encoding="UTF-8"?>
        ///         <level1>
        ///             <level2 />
        ///         </level1>
        ///     ");
        /// </para>
        /// <para>
        ///     SetNode("level2/level3", "dato", true) -> Crea el nodo level3 bajo level2 = dato.
        /// </para>
        /// <para>
        ///     SetNode("level2/level3", "dato", false) -> No hace nada ya que level3 no existe dentro de level2.
		/// </para>
		/// </remarks>
		public void SetValue(String xPath, Int32 nodeValue, Boolean Create)
		{
			this.SetValue(xPath, Convert.ToString(nodeValue), Create);
		}
		/// <summary>
		/// Modifica el valor o crea el nodo, con el valor indicado por parámetro, según la ruta XPath especificada.
		/// </summary>
		/// <param name="xPath">
		/// Ruta que especifica el nodo a modificar.
		/// </param>
		/// <param name="nodeValue">
		/// Valor que contendra el nodo.
		/// </param>
		/// <param name="Create">
		/// Indica si se debe o no crear nodo en caso de no encontrarlo.
		/// </param>
		/// <remarks>
		/// En caso de no localizar el nodo, se puede indicar si se desea crear
		/// tanto el nodo que contendra el valor como los que no existan en la
		/// ruta o no crear el nodo y retornar el método retorne empty.
		/// <para>
		/// Ej: 
		///     xmlDocument.LoadXml("
		///         <?xml version="1.0" encoding="UTF-8"?>
        ///         <level1>
        ///             <level2 />
        ///         </level1>
        ///     ");
        /// </para>
        /// <para>
        ///     SetNode("level2/level3", "dato", true) -> Crea el nodo level3 bajo level2 = dato.
        /// </para>
        /// <para>
        ///     SetNode("level2/level3", "dato", false) -> No hace nada ya que level3 no existe dentro de level2.
		/// </para>
		/// </remarks>
		public void SetValue(String xPath, UInt32 nodeValue, Boolean Create)
		{
			this.SetValue(xPath, Convert.ToString(nodeValue), Create);
		}
		/// <summary>
		/// Modifica el valor o crea el nodo, con el valor indicado por parámetro, según la ruta XPath especificada.
		/// </summary>
		/// <param name="xPath">
		/// Ruta que especifica el nodo a modificar.
		/// </param>
		/// <param name="nodeValue">
		/// Valor que contendra el nodo.
		/// </param>
		/// <param name="Create">
		/// Indica si se debe o no crear nodo en caso de no encontrarlo.
		/// </param>
		/// <remarks>
		/// En caso de no localizar el nodo, se puede indicar si se desea crear
		/// tanto el nodo que contendra el valor como los que no existan en la
		/// ruta o no crear el nodo y retornar el método retorne empty.
		/// <para>
		/// Ej: 
		///     xmlDocument.LoadXml("
		///         <?xml version="1.0" encoding="UTF-8"?>
        ///         <level1>
        ///             <level2 />
        ///         </level1>
        ///     ");
        /// </para>
        /// <para>
        ///     SetNode("level2/level3", "dato", true) -> Crea el nodo level3 bajo level2 = dato.
        /// </para>
        /// <para>
        ///     SetNode("level2/level3", "dato", false) -> No hace nada ya que level3 no existe dentro de level2.
		/// </para>
		/// </remarks>
		public void SetValue(String xPath, Int64 nodeValue, Boolean Create)
		{
			this.SetValue(xPath, Convert.ToString(nodeValue), Create);
		}
		/// <summary>
		/// Modifica el valor o crea el nodo, con el valor indicado por parámetro, según la ruta XPath especificada.
		/// </summary>
		/// <param name="xPath">
		/// Ruta que especifica el nodo a modificar.
		/// </param>
		/// <param name="nodeValue">
		/// Valor que contendra el nodo.
		/// </param>
		/// <param name="Create">
		/// Indica si se debe o no crear nodo en caso de no encontrarlo.
		/// </param>
		/// <remarks>
		/// En caso de no localizar el nodo, se puede indicar si se desea crear
		/// tanto el nodo que contendra el valor como los que no existan en la
		/// ruta o no crear el nodo y retornar el método retorne empty.
		/// <para>
		/// Ej: 
		///     xmlDocument.LoadXml("
		///         <?xml version="1.0" encoding="UTF-8"?>
        ///         <level1>
        ///             <level2 />
        ///         </level1>
        ///     ");
        /// </para>
        /// <para>
        ///     SetNode("level2/level3", "dato", true) -> Crea el nodo level3 bajo level2 = dato.
        /// </para>
        /// <para>
        ///     SetNode("level2/level3", "dato", false) -> No hace nada ya que level3 no existe dentro de level2.
		/// </para>
		/// </remarks>
		public void SetValue(String xPath, DateTime nodeValue, Boolean Create)
		{
			// Uses the current culture's format, so reading back on a machine with other settings
			// may fail.
			this.SetValue(xPath, Convert.ToString(nodeValue), Create);
		}
		/// <summary>
		/// Modifica el valor o crea el nodo, con el valor indicado por parámetro, según la ruta XPath especificada.
		/// </summary>
		/// <param name="xPath">
		/// Ruta que especifica el nodo a modificar.
		/// </param>
		/// <param name="nodeValue">
		/// Valor que contendra el nodo.
		/// </param>
		/// <param name="Create">
		/// Indica si se debe o no crear nodo en caso de no encontrarlo.
		/// </param>
		/// <remarks>
		/// En caso de no localizar el nodo, se puede indicar si se desea crear
		/// tanto el nodo que contendra el valor como los que no existan en la
		/// ruta o no crear el nodo y retornar el método retorne empty.
		/// <para>
		/// Ej: 
		///     xmlDocument.LoadXml("
		///         <?xml version="1.0" encoding="UTF-8"?>
        ///         <level1>
        ///             <level2 />
        ///         </level1>
        ///     ");
        /// </para>
        /// <para>
        ///     SetNode("level2/level3", "dato", true) -> Crea el nodo level3 bajo level2 = dato.
        /// </para>
        /// <para>
        ///     SetNode("level2/level3", "dato", false) -> No hace nada ya que level3 no existe dentro de level2.
		/// </para>
		/// </remarks>
		public void SetValue(String xPath, String nodeValue, Boolean Create)
		{
			XmlNode Node = GetNode(xPath, Create);
			if (Node == null)
				return;
			// Setting InnerText replaces every child of the node with one text node.
			Node.InnerText = nodeValue;
		}

		/// <summary>
		/// Modifica el valor o crea el nodo, con el valor indicado por parámetro, según la ruta XPath especificada.
		/// </summary>
		/// <param name="xPath">
		/// Ruta que especifica el nodo a modificar.
		/// </param>
		/// <param name="nodeValue">
		/// Valor que contendra el nodo.
		/// </param>
		/// <param name="Create">
		/// Indica si se debe o no crear nodo en caso de no encontrarlo.
		/// </param>
		/// <remarks>
		/// En caso de no localizar el nodo, se puede indicar si se desea crear
		/// tanto el nodo que contendra el valor como los que no existan en la
		/// ruta o no crear el nodo y retornar el método retorne empty.
		/// <para>
		/// Ej: 
		///     xmlDocument.LoadXml("
		///         <?xml version="1.0" encoding="UTF-8"?>
        ///         <level1>
        ///             <level2 />
        ///         </level1>
        ///     ");
        /// </para>
        /// <para>
        ///     SetNode("level2/level3", "dato", true) -> Crea el nodo level3 bajo level2 = dato.
        /// </para>
        /// <para>
        ///     SetNode("level2/level3", "dato", false) -> No hace nada ya que level3 no existe dentro de level2.
		/// </para>
		/// </remarks>
		public void SetValue(String xPath, Char nodeValue, Boolean Create)
		{
			this.SetValue(xPath, nodeValue.ToString(), Create);
		}

		/// <summary>
		/// Modifica el valor o crea el nodo, con el valor indicado por parámetro, según la ruta XPath especificada.
		/// </summary>
		/// <param name="xPath">
		/// Ruta que especifica el nodo a modificar.
		/// </param>
		/// <param name="nodeValue">
		/// Valor que contendra el nodo.
		/// </param>
		/// <remarks>
		/// En caso de no localizar el nodo, se quiere crear tanto el nodo
		/// para el valor como los que no existan en la ruta.
		/// <para>
		/// Ej: 
		///     xmlDocument.LoadXml("
		///         <?xml version="1.0" encoding="UTF-8"?>
		///         <level1>
		///             <level2 />
		///         </level1>
		///     ");
		/// </para>
		/// <para>
		///     SetNode("level2/level3", "dato") -> Crea el nodo level3 bajo level2 = dato.
		/// </para>
		/// </remarks>
		public void SetValue(String xPath, Boolean nodeValue)
		{
			this.SetValue(xPath, nodeValue, true);
		}

		/// <summary>
		/// Modifica el valor o crea el nodo, con el valor indicado por parámetro, según la ruta XPath especificada.
		/// </summary>
		/// <param name="xPath">
		/// Ruta que especifica el nodo a modificar.
		/// </param>
		/// <param name="nodeValue">
		/// Valor que contendra el nodo.
		/// </param>
		/// <remarks>
		/// En caso de no localizar el nodo, se quiere crear tanto el nodo
		/// para el valor como los que no existan en la ruta.
		/// <para>
		/// Ej: 
		///     xmlDocument.LoadXml("
		///         <?xml version="1.0" encoding="UTF-8"?>
		///         <level1>
		///             <level2 />
		///         </level1>
		///     ");
		/// </para>
		/// <para>
		///     SetNode("level2/level3", "dato") -> Crea el nodo level3 bajo level2 = dato.
		/// </para>
		/// </remarks>
		public void SetValue(String xPath, Int32 nodeValue)
		{
			this.SetValue(xPath, nodeValue, true);
		}

		/// <summary>
		/// Modifica el valor o crea el nodo, con el valor indicado por parámetro, según la ruta XPath especificada.
		/// </summary>
		/// <param name="xPath">
		/// Ruta que especifica el nodo a modificar.
		/// </param>
		/// <param name="nodeValue">
		/// Valor que contendra el nodo.
		/// </param>
		/// <remarks>
		/// En caso de no localizar el nodo, se quiere crear tanto el nodo
		/// para el valor como los que no existan en la ruta.
		/// <para>
		/// Ej: 
		///     xmlDocument.LoadXml("
		///         <?xml version="1.0" encoding="UTF-8"?>
		///         <level1>
		///             <level2 />
		///         </level1>
		///     ");
		/// </para>
		/// <para>
		///     SetNode("level2/level3", "dato") -> Crea el nodo level3 bajo level2 = dato.
		/// </para>
		/// </remarks>
		public void SetValue(String xPath, UInt32 nodeValue)
		{
			this.SetValue(xPath, nodeValue, true);
		}

		/// <summary>
		/// Modifica el valor o crea el nodo, con el valor indicado por parámetro, según la ruta XPath especificada.
		/// </summary>
		/// <param name="xPath">
		/// Ruta que especifica el nodo a modificar.
		/// </param>
		/// <param name="nodeValue">
		/// Valor que contendra el nodo.
		/// </param>
		/// <remarks>
		/// En caso de no localizar el nodo, se quiere crear tanto el nodo
		/// para el valor como los que no existan en la ruta.
		/// <para>
		/// Ej: 
		///     xmlDocument.LoadXml("
		///         <?xml version="1.0" encoding="UTF-8"?>
		///         <level1>
		///             <level2 />
		///         </level1>
		///     ");
		/// </para>
		/// <para>
		///     SetNode("level2/level3", "dato") -> Crea el nodo level3 bajo level2 = dato.
		/// </para>
		/// </remarks>
		public void SetValue(String xPath, Int64 nodeValue)
		{
			this.SetValue(xPath, nodeValue, true);
		}

		/// <summary>
		/// Modifica el valor o crea el nodo, con el valor indicado por parámetro, según la ruta XPath especificada.
		/// </summary>
		/// <param name="xPath">
		/// Ruta que especifica el nodo a modificar.
		/// </param>
		/// <param name="nodeValue">
		/// Valor que contendra el nodo.
		/// </param>
		/// <remarks>
		/// En caso de no localizar el nodo, se quiere crear tanto el nodo
		/// para el valor como los que no existan en la ruta.
		/// <para>
		/// Ej: 
		///     xmlDocument.LoadXml("
		///         <?xml version="1.0" encoding="UTF-8"?>
		///         <level1>
		///             <level2 />
		///         </level1>
		///     ");
		/// </para>
		/// <para>
		///     SetNode("level2/level3", "dato") -> Crea el nodo level3 bajo level2 = dato.
		/// </para>
		/// </remarks>
		public void SetValue(String xPath, DateTime nodeValue)
		{
			this.SetValue(xPath, nodeValue, true);
		}

		/// <summary>
		/// Modifica el valor o crea el nodo, con el valor indicado por parámetro, según la ruta XPath especificada.
		/// </summary>
		/// <param name="xPath">
		/// Ruta que especifica el nodo a modificar.
		/// </param>
		/// <param name="nodeValue">
		/// Valor que contendra el nodo.
		/// </param>
		/// <remarks>
		/// En caso de no localizar el nodo, se quiere crear tanto el nodo
		/// para el valor como los que no existan en la ruta.
		/// <para>
		/// Ej: 
		///     xmlDocument.LoadXml("
		///         <?xml version="1.0" encoding="UTF-8"?>
		///         <level1>
		///             <level2 />
		///         </level1>
		///     ");
		/// </para>
		/// <para>
		///     SetNode("level2/level3", "dato") -> Crea el nodo level3 bajo level2 = dato.
		/// </para>
		/// </remarks>
		public void SetValue(String xPath, String nodeValue)
		{
			this.SetValue(xPath, nodeValue, true);
		}

		/// <summary>
		/// Modifica el valor o crea el nodo, con el valor indicado por parámetro, según la ruta XPath especificada.
		/// </summary>
		/// <param name="xPath">
		/// Ruta que especifica el nodo a modificar.
		/// </param>
		/// <param name="nodeValue">
		/// Valor que contendra el nodo.
		/// </param>
		/// <remarks>
		/// En caso de no localizar el nodo, se quiere crear tanto el nodo
		/// para el valor como los que no existan en la ruta.
		/// <para>
		/// Ej: 
		///     xmlDocument.LoadXml("
		///         <?xml version="1.0" encoding="UTF-8"?>
		///         <level1>
		///             <level2 />
		///         </level1>
		///     ");
		/// </para>
		/// <para>
		///     SetNode("level2/level3", "dato") -> Crea el nodo level3 bajo level2 = dato.
		/// </para>
		/// </remarks>
		public void SetValue(String xPath, Char nodeValue)
		{
			this.SetValue(xPath, nodeValue, true);
		}
		#endregion

		#region Attribute

		public Int32 GetAttributeValue(String xNodePath, String attrName, Int32 defValue)
		{
			Int32 tmp;
			if (Int32.TryParse(this.GetAttributeValue(xNodePath, attrName, defValue.ToString()), out tmp))
				return tmp;
			return defValue;
		}

		public Boolean GetAttributeValue(String xNodePath, String attrName, Boolean defValue)
		{
			// Accepts "1"/"0" and "true"/"false" in any case; any other text gives the default.
			String tmp = this.GetAttributeValue(xNodePath, attrName, defValue.ToString());
			if (tmp == "1" || String.Compare(tmp, Boolean.TrueString, true) == 0)
				return true;
			else if (tmp == "0" || String.Compare(tmp, Boolean.FalseString, true) == 0)
				return false;
			return defValue;
		}

		public String GetAttributeValue(String xNodePath, String attrName, String defValue)
		{
			String value = defValue;

			if (String.IsNullOrEmpty(attrName))
				return value;

			XmlNode tmp = GetNode(xNodePath, false);
			if (tmp != null && tmp.Attributes != null && tmp.Attributes[attrName] != null)
				value = tmp.Attributes[attrName].Value;

			return value;
		}

		public DateTime GetAttributeValue(String xNodePath, String attrName, DateTime defValue)
		{
			// A missing attribute is replaced by the default in current culture format, then
			// parsed back.
			String tmpValue = this.GetAttributeValue(xNodePath, attrName, defValue.ToString());
			try
			{
				return XmlHelper.ConvertFromXmlUtcDate(tmpValue);
			}
			catch (ArgumentException)
			{
				return defValue;
			}
		}

		public void SetAttributeValue(String xNodePath, String attrName, String attrValue)
		{
			if (String.IsNullOrEmpty(attrName))
				return;
			// Creates the node path if needed; a malformed path returns null and the next call on
			// node throws NullReferenceException.
			XmlNode node = GetNode(xNodePath, true);
			XmlNode attr = this.Document.CreateNode(XmlNodeType.Attribute, attrName, null);
			attr.Value = attrValue;
			node.Attributes.SetNamedItem(attr);
		}

		public void SetAttributeValue(String xNodePath, String attrName, Boolean attrValue)
		{
			this.SetAttributeValue(xNodePath, attrName, attrValue.ToString());
		}
		#endregion

		#region ICloneable Members

		public Object Clone()
		{
			if (_root == null)
				return new XmlHelper((XmlNode)null);
			// No usar RootNode.CloneNode(true) ya que a veces en los Document retorna XmlDocumentFragment y en otros XmlElement.
			// The whole tree is cloned, and the copy is rooted at the node that stands at the root's place in it.
			System.Collections.Generic.Stack<int> path = new System.Collections.Generic.Stack<int>();
			XmlNode top = _root;
			for (; top.ParentNode != null; top = top.ParentNode)
			{
				int index = 0;
				for (XmlNode sibling = top.PreviousSibling; sibling != null; sibling = sibling.PreviousSibling)
					index++;
				path.Push(index);
			}
			XmlNode copy = top.CloneNode(true);
			while (path.Count > 0)
				copy = copy.ChildNodes[path.Pop()];
			return new XmlHelper(copy);
		}

		#endregion
	}
}
