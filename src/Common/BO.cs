/*
 * Mutable holder for the service and STS host and port, plus a Restart flag that the dialog sets.
 */
namespace Common
{
	public class BO
	{
		public string Server;
		public int Port;
		public string StsServer;
		public int StsPort;
		public bool Restart;

		public BO(string server, int port, string stsServer, int stsPort)
		{
			Server = server;
			Port = port;
			StsServer = stsServer;
			StsPort = stsPort;
		}
	}
}
