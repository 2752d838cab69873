using System.ServiceModel;

namespace KactusDiscovery
{
	/// <summary>
	/// Opens a session channel of contract T to the application server at net.tcp://servidor:puerto/.
	/// </summary>
	public class ServiceWrapper<T>
	{
		/// <summary>
		/// servidor is the server's host name and puerto its port.
		/// </summary>
		public ServiceWrapper(string servidor, string puerto)
		{
			Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + servidor + ":" + puerto + "/")).CreateChannel();
		}

		public T Channel { get; }
	}
}
