// Stand-in for Ajax.NET (Ajax.Utility, Ajax.AjaxMethodAttribute): lets the browser call a control's
// [AjaxMethod] methods. The call is a POST to the page itself, naming the method in the X-Ajax-Method
// header with the arguments as a JSON array; the answer is JSON { value, error }.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;

namespace Ajax
{
    [AttributeUsage(AttributeTargets.Method)]
    public class AjaxMethodAttribute : Attribute { }

    public static class Utility
    {
        const string MethodHeader = "X-Ajax-Method";

        // Answers a call of one of the type's methods and ends the request; otherwise gives the page
        // a script object named after the type: Type.Method(arguments..., callback) passes the answer
        // to callback, or returns it when no callback is given.
        public static void RegisterTypeForAjax(Type type)
        {
            HttpContext context = HttpContext.Current;
            MethodInfo[] methods = type.GetMethods().Where(m => m.IsDefined(typeof(AjaxMethodAttribute), false)).ToArray();
            string called = context.Request.Headers[MethodHeader];
            if (called != null)
            {
                MethodInfo method = methods.FirstOrDefault(m => type.FullName + "." + m.Name == called);
                if (method != null) Answer(context, type, method);
                return;
            }
            var page = context.Handler as Page;
            if (page == null) return;
            string script = string.Format("(function(){{var o=window;'{0}'.split('.').forEach(function(p){{o=o[p]=o[p]||{{}};}});"
                + "['{1}'].forEach(function(m){{o[m]=function(){{var a=[].slice.call(arguments),"
                + "cb=typeof a[a.length-1]=='function'?a.pop():null,x=new XMLHttpRequest();x.open('POST',location.href,!!cb);"
                + "x.setRequestHeader('{2}','{0}.'+m);x.setRequestHeader('Content-Type','application/json');"
                + "function r(){{return JSON.parse(x.responseText);}}if(cb)x.onload=function(){{cb(r());}};"
                + "x.send(JSON.stringify(a));return cb?null:r();}};}});}})();",
                type.FullName, string.Join("','", methods.Select(m => m.Name)), MethodHeader);
            page.ClientScript.RegisterClientScriptBlock(typeof(Utility), type.FullName, script, true);
        }

        static void Answer(HttpContext context, Type type, MethodInfo method)
        {
            var json = new JavaScriptSerializer();
            string answer;
            try
            {
                object[] args = json.Deserialize<object[]>(new StreamReader(context.Request.InputStream).ReadToEnd());
                ParameterInfo[] parameters = method.GetParameters();
                for (int i = 0; i < parameters.Length; i++)
                    args[i] = Convert.ChangeType(args[i], parameters[i].ParameterType, CultureInfo.InvariantCulture);
                object value = method.Invoke(method.IsStatic ? null : Activator.CreateInstance(type), args);
                answer = json.Serialize(new { value, error = (string) null });
            }
            catch (Exception e)
            {
                answer = json.Serialize(new { value = (object) null, error = (e.InnerException ?? e).Message });
            }
            context.Response.Clear();
            context.Response.ContentType = "application/json";
            context.Response.Write(answer);
            context.Response.End();
        }
    }
}
