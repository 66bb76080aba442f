/*
 * Keeps one Server instance per user session. Get creates it on first use. Dispose removes it from
 * the session and disposes it, and CheckStatus does the same only when the instance reports
 * Unloading.
 */
using System.Web;
using System.Web.SessionState;
using welnoRen.Model;
namespace welnoRen.UI.Web
{
	public static class ServerContextManager
	{
		const string ServerKey = "welnoRen.UI.Web.ServerContextManager.Server";

		public static Server Get()
		{
			HttpSessionState session = HttpContext.Current.Session;
			// Locking the session object makes the check-and-create step atomic, so concurrent
			// requests in one session share a single instance.
			lock (session)
			{
				Server server = session[ServerKey] as Server;
				if (server == null)
				{
					server = ServerManager.CreateInstance();
					session[ServerKey] = server;
				}
				return server;
			}
		}

		public static void Dispose()
		{
			HttpSessionState session = HttpContext.Current.Session;
			Server server;
			lock (session)
			{
				server = session[ServerKey] as Server;
				if (server != null)
				{
					session.Remove(ServerKey);
				}
			}
			// Disposal happens after the lock is released, once the instance can no longer be
			// reached through the session.
			if (server != null)
			{
				server.Dispose();
			}
		}

		public static void CheckStatus()
		{
			HttpSessionState session = HttpContext.Current.Session;
			if (session == null)
				return;

			bool cleanup = false;

			Server server;
			lock (session)
			{
				server = session[ServerKey] as Server;
				if (server != null)
				{
					if (server.ConnectionState == ConnectionState.Unloading)
					{
						session.Remove(ServerKey);
						cleanup = true;
					}
				}
			}
	
			if (cleanup)
			{
				 server.Dispose();
			}
		}
	}
}
