// Stand-in for the shop's SOAP endpoint that the wizard's shop branch (pixilogin, pixiitems,
// pixiorders, pixicustomers.aspx) and the engine's connector call: SOAP 1.1 (or 1.2) requests to the
// application's address, the method and its parameters as the body's element and its children, the
// rows of the answer in a SqlRowSet element. Callers sign in with HTTP Basic authentication as a user
// of the sign-in stand-in (HKLM\Software\Active+\welnoRen\Users). The answers are computed from the
// shop data file SHOP_DATA (start.sh: data/shop.xml): its item categories, suppliers, order states,
// payment types, items, and customers with their orders (an order is open until it has a ship date).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml.Linq;
using Microsoft.Win32;

namespace Shop
{
    public class ShopService : IHttpHandler
    {
        private const string UsersKey = @"Software\Active+\welnoRen\Users";

        public bool IsReusable => true;

        public void ProcessRequest(HttpContext context)
        {
            if (!SignedIn(context.Request.Headers["Authorization"]))
            {
                context.Response.StatusCode = 401;
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"Shop\"");
                return;
            }
            XNamespace env = "http://schemas.xmlsoap.org/soap/envelope/";
            XElement answer;
            try
            {
                XElement request = XDocument.Load(context.Request.InputStream).Root;
                env = request.Name.Namespace;
                XElement call = request.Element(env + "Body").Elements().First();
                Dictionary<string, string> parameters = call.Elements().ToDictionary(p => p.Name.LocalName, p => p.Value, StringComparer.OrdinalIgnoreCase);
                answer = new XElement(call.Name.Namespace + (call.Name.LocalName + "Response"), new XElement("SqlRowSet", Rows(call.Name.LocalName, parameters)));
            }
            catch (Exception e)
            {
                context.Response.StatusCode = 500;
                answer = new XElement(env + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", e.Message));
            }
            context.Response.ContentType = (env.NamespaceName.Contains("2003") ? "application/soap+xml" : "text/xml") + "; charset=utf-8";
            context.Response.ContentEncoding = Encoding.UTF8;
            context.Response.Write(new XElement(env + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", env.NamespaceName), new XElement(env + "Body", answer))
                .ToString(SaveOptions.DisableFormatting));
        }

        private static IEnumerable<XElement> Rows(string method, IDictionary<string, string> parameters)
        {
            string file = Environment.GetEnvironmentVariable("SHOP_DATA");
            if (string.IsNullOrEmpty(file))
                throw new InvalidOperationException("The shop's data file (SHOP_DATA) is not set");
            XElement shop = XDocument.Load(file).Root;
            switch (method)
            {
                case "pixiWelnorenGetItemCategories":
                    return Names(shop, "categories", "Category");
                case "pixiGetSuppliers":
                    return Names(shop, "suppliers", "Supplier");
                case "pixiWelnorenGetOrderStates":
                    return Names(shop, "orderStates", "OrderState");
                case "pixiWelnorenGetPaymentTypes":
                    return Names(shop, "paymentTypes", "PaymentType");
                case "pixiWelnorenGetCustomers":
                case "pixiWelnorenGetCustomers2":
                    IEnumerable<XElement> customers = shop.Elements("customers").Elements("customer").Where(c => Matches(shop, c, parameters));
                    if (parameters.ContainsKey("top"))
                        customers = customers.Take(int.Parse(parameters["top"], CultureInfo.InvariantCulture));
                    return customers.Select(c => new XElement("Customer", new XElement("CustomerID", (string) c.Attribute("id")),
                        new XElement("Email", (string) c.Attribute("email")), new XElement("FirstName", (string) c.Attribute("firstName")),
                        new XElement("LastName", (string) c.Attribute("lastName")), new XElement("Turnover", Turnover(shop, c).ToString(CultureInfo.InvariantCulture)))).ToList();
                default:
                    throw new InvalidOperationException("The shop has no method " + method);
            }
        }

        private static IEnumerable<XElement> Names(XElement shop, string list, string row)
        {
            return shop.Elements(list).Elements().Select(e => new XElement(row, new XElement("Name", e.Value))).ToList();
        }

        /// <summary>
        /// A customer matches when one of their orders meets all the item and order conditions
        /// given (any customer when none is), and the customer meets the customer conditions.
        /// </summary>
        private static bool Matches(XElement shop, XElement customer, IDictionary<string, string> p)
        {
            string[] orderConditions = { "ArticleName", "ArticleNr", "ArtCategory", "ArtSupplier", "orderStatus", "ShipDateFrom", "ShipDateDays", "PaymentType" };
            if (orderConditions.Any(p.ContainsKey) && !customer.Elements("order").Any(o => OrderMatches(shop, o, p)))
                return false;
            if (p.ContainsKey("CustTurnover") && !Compare(Turnover(shop, customer).CompareTo(decimal.Parse(p["CustTurnover"], CultureInfo.InvariantCulture)), p["CustTurnoverCmp"], 1))
                return false;
            if (p.ContainsKey("CustReturn") && customer.Elements("order").Any(o => (string) o.Attribute("returned") == "1"))
                return false;
            if (p.ContainsKey("CustBlocked") && (string) customer.Attribute("blocked") == "1")
                return false;
            return !p.ContainsKey("CustOpenOrders") || customer.Elements("order").All(o => o.Attribute("shipped") != null);
        }

        private static bool OrderMatches(XElement shop, XElement order, IDictionary<string, string> p)
        {
            if (p.ContainsKey("orderStatus") && !Same((string) order.Attribute("status"), p["orderStatus"]))
                return false;
            if (p.ContainsKey("PaymentType") && !Same((string) order.Attribute("payment"), p["PaymentType"]))
                return false;
            if (p.ContainsKey("ShipDateFrom") || p.ContainsKey("ShipDateDays"))
            {
                if (order.Attribute("shipped") == null)
                    return false;
                DateTime shipped = DateTime.ParseExact((string) order.Attribute("shipped"), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                if (p.ContainsKey("ShipDateFrom") && (shipped < Date(p["ShipDateFrom"]) || shipped > Date(p["ShipDateTo"])))
                    return false;
                // Older than, equal to or less than so many days ago.
                if (p.ContainsKey("ShipDateDays") && !Compare(DateTime.Today.AddDays(-int.Parse(p["ShipDateDays"], CultureInfo.InvariantCulture)).CompareTo(shipped), p["ShipDateDaysCmp"], 1))
                    return false;
            }
            return order.Elements("line").Select(l => Item(shop, (string) l.Attribute("item"))).Any(item => item != null
                && (!p.ContainsKey("ArticleName") || Relation((string) item.Attribute("name"), p["ArticleName"], p["ArticleNameCmp"]))
                && (!p.ContainsKey("ArticleNr") || Relation((string) item.Attribute("number"), p["ArticleNr"], p["ArticleNrCmp"]))
                && (!p.ContainsKey("ArtCategory") || Same((string) item.Attribute("category"), p["ArtCategory"]))
                && (!p.ContainsKey("ArtSupplier") || Same((string) item.Attribute("supplier"), p["ArtSupplier"])));
        }

        private static XElement Item(XElement shop, string number)
        {
            return shop.Elements("items").Elements("item").FirstOrDefault(i => (string) i.Attribute("number") == number);
        }

        /// <summary>
        /// The sum of the customer's order lines (quantity times the item's price).
        /// </summary>
        private static decimal Turnover(XElement shop, XElement customer)
        {
            return customer.Elements("order").Elements("line").Sum(l => (decimal?) Item(shop, (string) l.Attribute("item"))?.Attribute("price") * ((decimal?) l.Attribute("quantity") ?? 1) ?? 0);
        }

        private static bool Same(string value, string wanted)
        {
            return string.Equals(value, wanted, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Relation 0: is; 1: contains.
        /// </summary>
        private static bool Relation(string value, string wanted, string relation)
        {
            return relation == "1" ? (value ?? "").IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0 : Same(value, wanted);
        }

        /// <summary>
        /// A comparison's sign against a relation: 0 more (older) than, 1 equal to, 2 less than;
        /// sign is 1 where the left side is the more.
        /// </summary>
        private static bool Compare(int sign, string relation, int more)
        {
            switch (relation)
            {
                case "0": return sign == more;
                case "1": return sign == 0;
                default: return sign == -more;
            }
        }

        private static DateTime Date(string value)
        {
            return DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        private static bool SignedIn(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return false;
            string pair;
            try
            {
                pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim()));
            }
            catch (FormatException)
            {
                return false;
            }
            int colon = pair.IndexOf(':');
            using (RegistryKey users = Registry.LocalMachine.OpenSubKey(UsersKey))
                if (colon > 0 && users != null)
                    foreach (string user in users.GetValueNames())
                        if (string.Equals(user, pair.Substring(0, colon), StringComparison.OrdinalIgnoreCase))
                            return pair.Substring(colon + 1) == users.GetValue(user) as string;
            return false;
        }
    }
}
