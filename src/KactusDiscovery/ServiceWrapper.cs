using System.ServiceModel;

namespace KactusDiscovery
{
	/// <summary>
	/// Opens channels of T over net.tcp to net.tcp://{servidor}:{puerto}/{name of T}.
	/// </summary>
	public class ServiceWrapper<T>
	{
		private ChannelFactory<T> factory;

		public ServiceWrapper(string servidor, string puerto)
		{
			factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
				new EndpointAddress("net.tcp://" + servidor + ":" + puerto + "/" + typeof(T).Name));
		}

		public T Channel
		{
			get { return factory.CreateChannel(); }
		}
	}
}
