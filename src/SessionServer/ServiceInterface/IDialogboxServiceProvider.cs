namespace Agilent.B1500.DialogboxInterface.ServiceInterface
{
	/// <summary>
	/// The dialog box service provider of the host.
	/// </summary>
	public interface IDialogboxServiceProvider
	{
		/// <summary>
		/// Releases the message box held for the session.
		/// </summary>
		void ReleaseMessagebox();
	}
}
