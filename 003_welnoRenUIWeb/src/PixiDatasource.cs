/*
 * Holds the filter choices for a customer import from a SOAP service and turns them into a
 * provider connection string. Each filter has a bool switch plus value or relation fields, and
 * GetSoapParameters emits only the filters that are switched on. GetConnectionString builds the
 * provider, the credentials, the SOAP URL and namespace, a fixed method name and the parameter
 * string. It passes free text through GetEncodedValue, so separators inside values do not break
 * the key=value; format. GetSoapObject gives the same URL, namespace and credentials to a Soap
 * model object. Url must be set before calling either method, because both call Url.ToString().
 */
using System;
using System.Text;

namespace welnoRen.UI.Web
{
	[Serializable()]
	public class PixiDataSource
	{
		/// <summary>
		/// The relation enums are sent as their int values, so member order matters: here Is is 0
		/// and Contains is 1. Reordering members changes what the service receives.
		/// </summary>
		public enum ItemRelation
		{
			Is,
			Contains
		}

		public enum ShipDateType
		{
			Interval,
			Relative
		}

		public enum ShipDateRelation
		{
			OlderThan,
			EqualTo,
			LessThan
		}

		public enum TurnoverRelation
		{
			MoreThan,
			EqualTo,
			LessThan
		}

		Uri _url;
		string _namespace;
		string _login;
		string _password;

		bool _itemName;
		ItemRelation _itemNameRelation;
		string _itemNameValue;
		bool _itemNumber;
		ItemRelation _itemNumberRelation;
		string _itemNumberValue;
		bool _itemCaterogy;
		string _itemCategoryValue;
		bool _itemSupplier;
		string _itemSupplierValue;

		bool _orderStatus;
		string _orderStatusValue;
		bool _orderLastShipDate;
		ShipDateType _orderLastShipDateType;
		/// <summary>
		/// OrderLastShipDateFrom and OrderLastShipDateTo are used only when the type is Interval,
		/// and are written as yyyy-MM-dd.
		/// </summary>
		DateTime _orderLastShipDateFrom;
		DateTime _orderLastShipDateTo;
		ShipDateRelation _orderLastShipDateRelation;
		/// <summary>
		/// Used only when the type is Relative, together with OrderLastShipDateRelation.
		/// </summary>
		uint _orderLastShipDateDays;
		bool _orderPaymentType;
		string _orderPaymentTypeValue;

		bool _customerTurnover;
		TurnoverRelation _customerTurnoverRelation;
		uint _customerTurnoverValue;
		bool _customerNoReturns;
		bool _customerNotBlocked;
		bool _customerNoOpenOrders;

		public PixiDataSource()
		{
			// ItemNumberRelation keeps its default of Is (0), while the item name filter starts at
			// Contains.
			_itemNameRelation = ItemRelation.Contains;
		}

		public Uri Url
		{
			get { return _url; }
			set { _url = value; }
		}

		public string Namespace
		{
			get { return _namespace; }
			set { _namespace = value; }
		}

		public string Login
		{
			get { return _login; }
			set { _login = value; }
		}

		public string Password
		{
			get { return _password; }
			set { _password = value; }
		}

		public bool ItemName
		{
			get { return _itemName; }
			set { _itemName = value; }
		}

		public ItemRelation ItemNameRelation
		{
			get { return _itemNameRelation; }
			set { _itemNameRelation = value; }
		}

		public string ItemNameValue
		{
			get { return _itemNameValue; }
			set { _itemNameValue = value; }
		}

		public bool ItemNumber
		{
			get { return _itemNumber; }
			set { _itemNumber = value; }
		}

		public ItemRelation ItemNumberRelation
		{
			get { return _itemNumberRelation; }
			set { _itemNumberRelation = value; }
		}

		public string ItemNumberValue
		{
			get { return _itemNumberValue; }
			set { _itemNumberValue = value; }
		}

		public bool ItemCategory
		{
			get { return _itemCaterogy; }
			set { _itemCaterogy = value; }
		}

		public string ItemCategoryValue
		{
			get { return _itemCategoryValue; }
			set { _itemCategoryValue = value; }
		}

		public bool ItemSupplier
		{
			get { return _itemSupplier; }
			set { _itemSupplier = value; }
		}

		public string ItemSupplierValue
		{
			get { return _itemSupplierValue; }
			set { _itemSupplierValue = value; }
		}

		public bool OrderStatus
		{
			get { return _orderStatus; }
			set { _orderStatus = value; }
		}

		public string OrderStatusValue
		{
			get { return _orderStatusValue; }
			set { _orderStatusValue = value; }
		}

		public bool OrderLastShipDate
		{
			get { return _orderLastShipDate; }
			set { _orderLastShipDate = value; }
		}

		public ShipDateType OrderLastShipDateType
		{
			get { return _orderLastShipDateType; }
			set { _orderLastShipDateType = value; }
		}

		public DateTime OrderLastShipDateFrom
		{
			get { return _orderLastShipDateFrom; }
			set { _orderLastShipDateFrom = value; }
		}

		public DateTime OrderLastShipDateTo
		{
			get { return _orderLastShipDateTo; }
			set { _orderLastShipDateTo = value; }
		}

		public ShipDateRelation OrderLastShipDateRelation
		{
			get { return _orderLastShipDateRelation; }
			set { _orderLastShipDateRelation = value; }
		}

		public uint OrderLastShipDateDays
		{
			get { return _orderLastShipDateDays; }
			set { _orderLastShipDateDays = value; }
		}

		public bool OrderPaymentType
		{
			get { return _orderPaymentType; }
			set { _orderPaymentType = value; }
		}

		public string OrderPaymentTypeValue
		{
			get { return _orderPaymentTypeValue; }
			set { _orderPaymentTypeValue = value; }
		}

		public bool CustomerTurnover
		{
			get { return _customerTurnover; }
			set { _customerTurnover = value; }
		}

		public TurnoverRelation CustomerTurnoverRelation
		{
			get { return _customerTurnoverRelation; }
			set { _customerTurnoverRelation = value; }
		}

		public uint CustomerTurnoverValue
		{
			get { return _customerTurnoverValue; }
			set { _customerTurnoverValue = value; }
		}

		public bool CustomerNoReturns
		{
			get { return _customerNoReturns; }
			set { _customerNoReturns = value; }
		}

		public bool CustomerNotBlocked
		{
			get { return _customerNotBlocked; }
			set { _customerNotBlocked = value; }
		}

		public bool CustomerNoOpenOrders
		{
			get { return _customerNoOpenOrders; }
			set { _customerNoOpenOrders = value; }
		}

		public welnoRen.Model.Soap GetSoapObject()
		{
			return new welnoRen.Model.Soap
					{
						Url = GetSoapUrl(Url.ToString()),
						Namespace = GetSoapUrl(Namespace),
						UserName = Login,
						Password = Password
					};
		}

		static string GetEncodedValue(string s)
		{
			// Quotes the value when it contains a semicolon, an equals sign or a double quote, and
			// doubles any inner quotes. For example, a;b"c becomes "a;b""c". Null, empty, and
			// plain values are returned unchanged.
			if(!string.IsNullOrEmpty(s) && s.LastIndexOfAny(new char[] { ';', '=', '"' }) >= 0)
				s = string.Format("\"{0}\"", s.Replace("\"", "\"\""));
			return s;
		}

		public static string GetSoapUrl(string url)
		{
			if(!string.IsNullOrEmpty(url))
			{
				if(url.EndsWith("/?wsdl"))
					return url.Substring(0, url.Length -5);
				if(!url.EndsWith("/"))
					return url + "/";
			}
			return url;
		}

		/// <summary>
		/// Each switched-on filter appends " Key=value;" with a leading space, and Trim removes the
		/// first one. For example, ItemName "shoe" with Contains gives "ArticleName=shoe;
		/// ArticleNameCmp=1;". With no filter switched on, the result is empty.
		/// </summary>
		String GetSoapParameters()
		{
			StringBuilder sb = new StringBuilder();
			if(ItemName)
				sb.AppendFormat(" ArticleName={0}; ArticleNameCmp={1};", 
					GetEncodedValue(ItemNameValue), (int)ItemNameRelation);
			if(ItemNumber)
				sb.AppendFormat(" ArticleNr={0}; ArticleNrCmp={1};", 
					GetEncodedValue(ItemNumberValue), (int)ItemNumberRelation);
			if(ItemCategory)
				sb.AppendFormat(" ArtCategory={0};", GetEncodedValue(ItemCategoryValue));
			if (ItemSupplier)
				sb.AppendFormat(" ArtSupplier={0};", GetEncodedValue(ItemSupplierValue));
			if (OrderStatus)
				sb.AppendFormat(" orderStatus={0};", GetEncodedValue(OrderStatusValue));
			if(OrderLastShipDate)
			{
				if(OrderLastShipDateType == ShipDateType.Interval)
					sb.AppendFormat(" ShipDateFrom={0}; ShipDateTo={1};",
						OrderLastShipDateFrom.ToString("yyyy-MM-dd"),
						OrderLastShipDateTo.ToString("yyyy-MM-dd"));
				else
					sb.AppendFormat(" ShipDateDays={0}; ShipDateDaysCmp={1};",
						OrderLastShipDateDays, (int)OrderLastShipDateRelation);
			}
			if(OrderPaymentType)
				sb.AppendFormat(" PaymentType={0};", GetEncodedValue(OrderPaymentTypeValue));

			if(CustomerTurnover)
				sb.AppendFormat(" CustTurnover={0}; CustTurnoverCmp={1};", CustomerTurnoverValue, (int)CustomerTurnoverRelation);
			// These three filters have no value field; they are sent with fixed values whenever
			// their switch is on.
			if(CustomerNoReturns)
				sb.Append(" CustReturn=-1;");
			if(CustomerNotBlocked)
				sb.Append(" CustBlocked=1;");
			if(CustomerNoOpenOrders)
				sb.Append(" CustOpenOrders=1;");
			
			return sb.ToString().Trim();
		}

		public string GetConnectionString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("Provider=welnoRenConnector;");
			// User ID, Password and Soap Namespace are left out entirely when empty, but the SOAP
			// URL is always written.
			if (!string.IsNullOrEmpty(Login))
				sb.AppendFormat(" User ID={0};", GetEncodedValue(Login));
			if(!string.IsNullOrEmpty(Password))
				sb.AppendFormat(" Password={0};", GetEncodedValue(Password));
			sb.AppendFormat(" Data Source=soap; Soap Url={0};", 
				GetEncodedValue(GetSoapUrl(Url.ToString())));
			if(!string.IsNullOrEmpty(Namespace))
				sb.AppendFormat(" Soap Namespace={0};", GetEncodedValue(GetSoapUrl(Namespace)));
			// Because the parameter string contains ; and =, it is quoted as a whole whenever any
			// filter is on. For example, ArticleName=shoe; ArticleNameCmp=1; becomes
			// "ArticleName=shoe; ArticleNameCmp=1;", and quotes already doubled inside it are
			// doubled again.
			sb.AppendFormat(" Soap Method=pixiWelnorenGetCustomers2; Soap Parameters={0}; Extended Properties=\"Import Engine=XML;\"",
				GetEncodedValue(GetSoapParameters()));
			return sb.ToString();
		}
	}
}
