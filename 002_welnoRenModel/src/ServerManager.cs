/*
 * Offers a static factory that returns a new Server on every call.
 */
using System.Xml.Serialization;

namespace welnoRen.Model
{
	public static class ServerManager
	{
        public static Server CreateInstance () {
            return new Server();
        }
    }
}
