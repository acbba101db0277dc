/*
 * Rewrites the STSServer and STSPort appSettings in the .config file of the dll found at dllPath,
 * then saves that file.
 */
using System.Configuration;
using System.IO;

namespace Common
{
	public static class Util
	{
		public static void SetConfigSTS(string server, int port, string dllPath, string dllName)
		{
			Configuration config = ConfigurationManager.OpenExeConfiguration(Path.Combine(dllPath, dllName));
			// Both keys must already exist, because a missing key makes the indexer give null and
			// this assignment throw.
			config.AppSettings.Settings["STSServer"].Value = server;
			config.AppSettings.Settings["STSPort"].Value = port.ToString();
			config.Save();
		}
	}
}
