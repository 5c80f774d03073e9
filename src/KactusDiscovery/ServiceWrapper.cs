using System.ServiceModel;

namespace KactusDiscovery
{
	/// <summary>
	/// Opens channels of T over net.tcp to net.tcp://{valueA}:{valueB}/{name of T}, where valueA is
	/// the gateway's host name and valueB its TCP port.
	/// </summary>
	public class ServiceWrapper<T>
	{
		private ChannelFactory<T> factory;

		public ServiceWrapper(string valueA, string valueB)
		{
			factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
				new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name));
		}

		public T Channel
		{
			get { return factory.CreateChannel(); }
		}
	}
}
