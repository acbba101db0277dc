/*
 * Reads the first client endpoint and the STS settings from the dll's config once, in the static
 * constructor, and builds a BasicHttpBinding channel to the service. ReplaceEndpoints writes the
 * static server and port into the file, and RefreshProxy rebuilds the channel from the file. A
 * changed endpoint therefore takes effect only when both run, in that order.
 */
using System;
using System.Configuration;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Configuration;

namespace MMCAuditConfig
{
	// Connection settings, kept in MMCAuditConfig.dll.config beside the dll, and the proxy built from them.
	public static class UtilAC
	{
		public static string DllPath = Path.GetDirectoryName(typeof(UtilAC).Assembly.Location);
		public static string ServiceEndpointServer;
		public static int ServiceEndpointPort;
		public static string STSServer;
		public static int STSPort;
		public static IAuditConfigService Proxy;

		/// <summary>
		/// Any failure here, such as a missing key, makes every later use of UtilAC throw
		/// TypeInitializationException.
		/// </summary>
		static UtilAC()
		{
			Configuration config = OpenConfig();
			Uri address = Endpoints(config)[0].Address;
			ServiceEndpointServer = address.Host;
			ServiceEndpointPort = address.Port;
			STSServer = config.AppSettings.Settings["STSServer"].Value;
			STSPort = int.Parse(config.AppSettings.Settings["STSPort"].Value);
			RefreshProxy();
		}

		public static void RefreshProxy()
		{
			// The address comes from the file, not from ServiceEndpointServer or
			// ServiceEndpointPort, and any binding named in the file is not used.
			EndpointAddress address = new EndpointAddress(Endpoints(OpenConfig())[0].Address);
			Proxy = new ChannelFactory<IAuditConfigService>(new BasicHttpBinding(), address).CreateChannel();
		}

		public static void ReplaceEndpoints()
		{
			Configuration config = OpenConfig();
			foreach (ChannelEndpointElement endpoint in Endpoints(config))
				endpoint.Address = new UriBuilder(endpoint.Address) { Host = ServiceEndpointServer, Port = ServiceEndpointPort }.Uri;
			config.Save();
		}

		private static Configuration OpenConfig()
		{
			return ConfigurationManager.OpenExeConfiguration(Path.Combine(DllPath, "MMCAuditConfig.dll"));
		}

		private static ChannelEndpointElementCollection Endpoints(Configuration config)
		{
			return ServiceModelSectionGroup.GetSectionGroup(config).Client.Endpoints;
		}
	}
}
