using System.Configuration;
using System.IO;

namespace Common
{
	public static class Util
	{
		// Writes the security token server and port into the appSettings of dllName's config file.
		public static void SetConfigSTS(string server, int port, string dllPath, string dllName)
		{
			Configuration config = ConfigurationManager.OpenExeConfiguration(Path.Combine(dllPath, dllName));
			config.AppSettings.Settings["STSServer"].Value = server;
			config.AppSettings.Settings["STSPort"].Value = port.ToString();
			config.Save();
		}
	}
}
