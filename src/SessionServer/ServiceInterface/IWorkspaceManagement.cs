namespace Agilent.B1500.Workspace.ServiceInterface
{
	/// <summary>
	/// The management of the workspaces of the host.
	/// </summary>
	public interface IWorkspaceManagement
	{
		/// <summary>
		/// Closes the workspace that is open.
		/// </summary>
		void CloseCurrentWorkspace();
	}
}
