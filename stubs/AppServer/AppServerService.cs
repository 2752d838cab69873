// Stand-in for the application server: a plain WCF service on net.tcp that lets the library run.
// Each answer is computed from the call's own inputs; every call but ProgramLogin needs a login.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Gateway.Client.ServiceReference;

namespace AppServer
{
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class AppServerService : IAppServerService
	{
		private static string usuario;
		private static string clave;
		/// <summary>
		/// What ActualizarSalidas and AsignaEmpresa recorded, in order.
		/// </summary>
		public static readonly List<string> Registro = new List<string>();
		private readonly List<string> proveedores = new List<string>();
		private bool sesion;

		/// <summary>
		/// Opens the service at net.tcp://localhost:port/ for the given user and password.
		/// </summary>
		public static ServiceHost Iniciar(int port, string user, string password)
		{
			usuario = user;
			clave = password;
			ServiceHost host = new ServiceHost(typeof(AppServerService));
			host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/");
			host.Open();
			return host;
		}

		public static void Main(string[] args)
		{
			Iniciar(int.Parse(args[0]), args[1], args[2]);
			Console.WriteLine("Servidor de aplicaciones escuchando en net.tcp://localhost:" + args[0] + "/");
			Thread.Sleep(Timeout.Infinite);
		}

		private void Verificar(string proveedor = null)
		{
			if (!sesion)
			{
				throw new FaultException("No ha iniciado sesion");
			}
			if (proveedor != null && !proveedores.Contains(proveedor))
			{
				proveedores.Add(proveedor);
			}
		}

		private static void Registrar(string texto)
		{
			lock (Registro)
			{
				Registro.Add(texto);
			}
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			sesion = pDataIN.Length == 2 && Equals(pDataIN[0], usuario) && Equals(pDataIN[1], clave);
			pDataOUT = sesion ? new object[] { pDataIN[0] } : new object[0];
			pStError = sesion ? "" : "Usuario o clave invalidos: " + pDataIN.FirstOrDefault();
			return sesion ? 0 : 1;
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			Verificar(ProviderName);
			ErrorCount = Delta == null ? 0 : Math.Min(1, MaxErrors);
			OwnerData = ProviderName;
			return Delta;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
		{
			Verificar(ProviderName);
			RecsOut = Params.Length;
			return ProviderName + "|" + Count + "|" + Options + "|" + CommandText + "|" + string.Join(",", Params);
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			Verificar(ProviderName);
			return ProviderName + "|" + Data.Length + "|" + string.Join(",", Data);
		}

		public object AS_GetProviderNames()
		{
			Verificar();
			return string.Join(",", proveedores);
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			Verificar(ProviderName);
			return ProviderName + "|" + OwnerData;
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			Verificar(ProviderName);
			return ProviderName + "|" + Row + "|" + RequestType;
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			Verificar(ProviderName);
			OwnerData = ProviderName + "|" + CommandText + "|" + Params;
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			Verificar();
			pDataOUT = pDataIN.Reverse().ToArray();
			return pDataIN.Length;
		}

		public DateTime BuscarFechaServidor()
		{
			Verificar();
			return DateTime.Now;
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			Verificar();
			Registrar("Salida " + pStCodProg);
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
		{
			Verificar();
			pDataOUT = pArrPrograma.Select(p => (object)(pStTipUsua + "/" + pStCodUsua + "/" + p + " " + pStParams)).ToArray();
		}

		public int GenerarRMT(object[] pDataIN)
		{
			Verificar();
			return pDataIN.Length;
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			Verificar();
			Registrar("Empresa " + string.Join(",", pDataIN));
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			Verificar();
			pDataOUT = pDataIN.Select(s => (object)("Fila de " + s)).ToArray();
			pStError = "";
			return pDataOUT.Length;
		}
	}
}
