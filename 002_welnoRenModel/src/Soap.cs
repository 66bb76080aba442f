/*
 * Wraps a COM SOAP client. Callers set the endpoint and credentials, add parameters and structs in
 * order, then call a method and get its reply as an XmlDocument. A static helper turns a
 * "SqlRowSet" reply into a DataSet.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using welnoRenClient;
using System.Data;
using System.Security.Cryptography;
using System.IO;

namespace welnoRen.Model
{
	public class Soap : IDisposable
	{
		private IMilSoap _milSoap;
		public Soap()
		{
			_milSoap = new MilSoapClass();
		}

		public String Url
		{
			get { return _milSoap.Url; }
			set { _milSoap.Url = value; }
		}

		public String Namespace
		{
			get { return _milSoap.Namespace; }
			set { _milSoap.Namespace = value; }
		}

		public String Version
		{
			get { return _milSoap.Version; }
			set { _milSoap.Version = value; }
		}

		public String UserName
		{
			get { return _milSoap.UserName; }
			set { _milSoap.UserName = value; }
		}

		public String Password
		{
			set { _milSoap.Password = value; }
		}

		public void AddParam(String name, String value)
		{
			_milSoap.AddParam(name, value);
		}

		public void OpenStruct(String name)
		{
			_milSoap.OpenStruct(name);
		}

		public void CloseStruct()
		{
			_milSoap.CloseStruct();
		}

		public XmlDocument Call(String method)
		{
			String retVal = _milSoap.Call(method);

			XmlDocument doc = new XmlDocument();
			// With no resolver, loading the reply resolves no external entities or DTDs.
			doc.XmlResolver = null;
			doc.LoadXml(retVal);
			return doc;
		}



		public static DataSet GetDataSetFromXml(XmlDocument xml)
		{
			// Matches by local name only, so the row set is found whatever namespace prefix it
			// has; the first match in document order is used.
			XmlNode node = xml.SelectSingleNode(".//*[local-name()=\"SqlRowSet\"]");
			if (node == null)
				return null;

			DataSet ds = new DataSet();
			// With constraints off, ReadXml does not check constraints while loading the rows.
			ds.EnforceConstraints = false;
			StringReader sr = new StringReader(node.OuterXml);
			ds.ReadXml(sr);
			return ds;
		}

		#region IDisposable Members

		public void Reset()
		{
			_milSoap.Reset();
		}
		

		/// <summary>
		/// Releases the COM object and nulls the field, so repeat calls do nothing, but any other
		/// member called afterwards throws NullReferenceException.
		/// </summary>
		public void Dispose() 
		{
			if (_milSoap != null)
			{
				if (Marshal.IsComObject(_milSoap)) Marshal.ReleaseComObject(_milSoap);
				_milSoap = null;
			}
		}

		#endregion
	}
}
