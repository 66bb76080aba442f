/*
 * Looks up localized strings by name through one shared ResourceManager, created once in the
 * static constructor before any member runs. The helpers either attribute-encode the looked-up
 * text or fill its placeholders.
 */
using System.Resources;
using System.Reflection;

using ActivePlus.Web;

namespace welnoRen.Resources
{
    public class Resource
    {
        private static readonly ResourceManager _resourceManager;
        static Resource()
        {
            if (_resourceManager == null)
            {
                // Resources load from the "welnoRen.Resources.res" base name in this same
                // assembly, resolved per the current UI culture.
                _resourceManager = new ResourceManager(@"welnoRen.Resources.res", System.Reflection.Assembly.GetExecutingAssembly());
            }
        }

        public static string GetString(string name)
        {
            // Returns null when no resource has this name for the culture or its fallbacks.
            return _resourceManager.GetString(name);
        }

        public static string GetHtmlAttributeString(string name)
        {
            return HttpUtility.HtmlAttributeEncode(GetString(name));
        }

        public static string Format(string name, params object[] args)
        {
            // A missing name gives a null format string, which makes string.Format throw
            // ArgumentNullException.
            return string.Format(GetString(name), args);
        }
    }
}
