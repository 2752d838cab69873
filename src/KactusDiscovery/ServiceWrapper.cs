using System.ServiceModel;

namespace KactusDiscovery
{
	/// <summary>
	/// Opens a session channel of contract T to the application server at net.tcp://valueA:valueB/.
	/// </summary>
	public class ServiceWrapper<T>
	{
		/// <summary>
		/// valueA is the server's host name and valueB its port.
		/// </summary>
		public ServiceWrapper(string valueA, string valueB)
		{
			Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/")).CreateChannel();
		}

		public T Channel { get; }
	}
}
