using System;

using Agilent.B1500.Session;

namespace SessionClient
{
	/// <summary>
	/// Logs on to the session server, with the current identity or with a user name and
	/// a password, shows the services of the session, and logs off after Enter.
	/// </summary>
	class Program
	{
		static int Main(string[] args)
		{
			StaSession session = new StaSession();
			try
			{
				// Exactly two arguments are taken as a user name and a password; any other count
				// logs on with the current identity.
				if (args.Length == 2)
				{
					session.Logon(args[0], args[1]);
				}
				else
				{
					session.Logon();
				}
				Console.WriteLine("IsConnected: " + session.IsConnected);

				IServiceEntry entry = session.ServiceEntry;
				Console.WriteLine("LoggingServiceProvider: " + (entry.LoggingServiceProvider != null));
				Console.WriteLine("WorkspaceServiceProvider: " + (entry.WorkspaceServiceProvider != null));
				Console.WriteLine("ConfigurationServiceProvider: " + (entry.ConfigurationServiceProvider != null));
				Console.WriteLine("TestBenchServiceProvider: " + (entry.TestBenchServiceProvider != null));
				Console.WriteLine("DialogboxServiceProvider: " + (entry.DialogboxServiceProvider != null));

				Console.WriteLine("Press Enter to log off.");
				Console.ReadLine();
				session.Logoff();
				Console.WriteLine("IsConnected: " + session.IsConnected);
				return 0;
			}
			catch (Exception e)
			{
				// Any failure, including a refused logon or another open session, gives exit code
				// 1, and a session already opened is not logged off.
				Console.WriteLine(e.GetType().FullName + ": " + e.Message);
				return 1;
			}
		}
	}
}
