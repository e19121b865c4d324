// Stand-in for System.DirectoryServices.AccountManagement, the Windows check of local accounts,
// which Mono lacks: the machine's accounts are the "name password" lines of accounts.txt
// beside the program.
using System.IO;
using System.Linq;

namespace System.DirectoryServices.AccountManagement
{
	public enum ContextType
	{
		Machine
	}

	public class PrincipalContext : IDisposable
	{
		string[] accounts;

		public PrincipalContext(ContextType contextType)
		{
			accounts = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.txt"));
		}

		public bool ValidateCredentials(string userName, string password)
		{
			// Unlike the Windows check, a space can move between name and password.
			return accounts.Contains(userName + " " + password);
		}

		public void Dispose()
		{
			accounts = null;
		}
	}
}
