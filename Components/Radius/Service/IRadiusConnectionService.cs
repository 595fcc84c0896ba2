/*
 * Declares a connection service contract: open a connection, run commands that return a
 * RadiusResult and fill a ref string, and report credentials and state.
 */
using Components.Radius.Util;

namespace Components.Radius.Service
{
	public interface IRadiusConnectionService
	{
		void SetProcessRunning(bool running);

		string GetConnectionUser();

		string GetConnectionPassword();

		string GetAdminUser();

		bool IsConnected();
	
		RadiusResult OpenConnection(bool withInfo = true);

		RadiusResult RunCommand(string command, ref string stdout);

		int GetAuthenticationWindowType();
	}
}
