// Stand-in for the audit configuration service: keeps the elements it is sent in memory and hands them back.
using System.ServiceModel;
using System.Threading;
using MMCAuditConfig;

namespace AuditConfigService
{
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, UseSynchronizationContext = false)]
	public class AuditConfigService : IAuditConfigService
	{
		private ConfigElement[] elements = new ConfigElement[0];

		public ConfigElement[] GetConfigElements()
		{
			return elements;
		}

		public void SaveConfigElements(ConfigElement[] elements)
		{
			this.elements = elements;
		}

		public static ServiceHost Open(int port)
		{
			ServiceHost host = new ServiceHost(new AuditConfigService());
			host.AddServiceEndpoint(typeof(IAuditConfigService), new BasicHttpBinding(), "http://localhost:" + port + "/AuditConfig");
			host.Open();
			return host;
		}

		public static void Main(string[] args)
		{
			Open(args.Length > 0 ? int.Parse(args[0]) : 8080);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
