// Stand-in for the maker's ActivePlus library: namespaces that some of the project's files import without using
// anything from them. Each holds one empty internal class so the namespace exists and the imports compile.
namespace ActivePlus.Collections { internal static class NamespaceMarker { } }
namespace ActivePlus.Common { internal static class NamespaceMarker { } }
namespace ActivePlus.Data { internal static class NamespaceMarker { } }
namespace ActivePlus.Data.SqlClient { internal static class NamespaceMarker { } }
namespace ActivePlus.Localization { internal static class NamespaceMarker { } }
namespace ActivePlus.Threading { internal static class NamespaceMarker { } }
namespace ActivePlus.Utility { internal static class NamespaceMarker { } }
namespace ActivePlus.Web.Configuration { internal static class NamespaceMarker { } }
namespace ActivePlus.Web.UI { internal static class NamespaceMarker { } }
namespace ActivePlus.Web.UI.HtmlControls { internal static class NamespaceMarker { } }
namespace ActivePlus.Web.UI.WebControls { internal static class NamespaceMarker { } }
