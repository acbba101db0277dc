/*
 * WCF contract through which the snap-in reads, and replaces as a whole, the set of configuration
 * elements.
 */
using System.ServiceModel;

namespace MMCAuditConfig
{
	[ServiceContract]
	public interface IAuditConfigService
	{
		[OperationContract]
		ConfigElement[] GetConfigElements();

		[OperationContract]
		void SaveConfigElements(ConfigElement[] elements);
	}
}
