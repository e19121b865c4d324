namespace Agilent.B1500.Workspace.ServiceInterface
{
	/// <summary>
	/// The workspace service provider of the host.
	/// </summary>
	public interface IWorkspaceServiceProvider
	{
		/// <summary>
		/// The management of the workspaces.
		/// </summary>
		IWorkspaceManagement WorkspaceManagement { get; }
	}
}
