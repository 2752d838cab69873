/*
 * Exposes a remote application-server service to COM callers. Each public method forwards its
 * arguments to the WCF channel held in com and turns failures into COMException, because COM
 * callers receive HRESULTs rather than .NET exceptions. Set_Appserver must run first to build the
 * channel and remember the host and port. ProgramLogin records its input so that InicializaServer
 * can rebuild the channel and replay the login after a lost connection. Some methods then retry
 * the call once on the new channel, others report an inactivity message, and ProgramLogin returns
 * 0 with the error text instead of throwing.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;
using Gateway.Client.ServiceReference;

namespace Gateway.Client
{
	/// <summary>
	/// AutoDual makes every public method of the class, including the provider calls that
	/// IAppServerClient lacks, callable from COM through a generated dual interface; the ProgId is
	/// the name COM clients create the object by.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("27A61830-E70F-4BC4-866B-4B5C436C074D")]
	[ProgId("KNmRdegvBD.KNmRdegv")]
	[ComVisible(true)]
	public class AppServerClient : IAppServerClient, Midas.IAppServer, IDisposable
	{
		/// <summary>
		/// Channel to the service; it is null until Set_Appserver runs, so an earlier call fails
		/// with a NullReferenceException that the general catch reports as a COMException naming
		/// that type.
		/// </summary>
		private IAppServerService com;
		/// <summary>
		/// Text appended after the exception type name when a timeout or lost connection is
		/// reported; it tells the user the inactivity time was exceeded and to log in again.
		/// </summary>
		private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
		/// <summary>
		/// Last ProgramLogin input, kept so that InicializaServer can replay the login on a rebuilt
		/// channel.
		/// </summary>
		private object g_data_in;
		/// <summary>
		/// Receive the output and error text of that replayed login; only g_Txterror is read, to
		/// build the exception when the replay returns 1.
		/// </summary>
		private object g_data_out;
		private string g_Txterror;
		/// <summary>
		/// Host and port from the last Set_Appserver, reused by InicializaServer to rebuild the
		/// channel.
		/// </summary>
		private string g_servidor;
		private string g_puerto;

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			object result;
			try
			{
				// A null result is replaced by DBNull.Value so the COM caller receives a Null
				// variant instead of Empty.
				result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData) ?? DBNull.Value;
			}
			catch (FaultException ex)
			{
				// FaultException derives from CommunicationException, so it must be caught first:
				// a fault sent by the service is reported with its own message and never retried.
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				// On a lost connection the channel is rebuilt, the login replayed and the call
				// retried once; an exception from the retry leaves this catch without being
				// wrapped.
				InicializaServer();
				result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData) ?? DBNull.Value;
			}
			catch (TimeoutException)
			{
				// Timeouts take the same single rebuild-and-retry path.
				InicializaServer();
				result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData) ?? DBNull.Value;
			}
			catch (Exception ex)
			{
				// Any other failure is reported as the exception type name followed directly by
				// its message, with no separator between them.
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
			return result;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
		{
			// A null string from COM is sent to the service as an empty one.
			if (CommandText == null)
			{
				CommandText = "";
			}
			// A Null variant becomes an empty string, which the next step wraps as the one-element
			// array {""}.
			if (Params is DBNull)
			{
				Params = "";
			}
			// The contract takes Params as object[], so an array is passed as it is and any single
			// value is wrapped; for example, 5 becomes {5}.
			object[] arrParams = (Params is object[]) ? ((object[])Params) : new object[]
			{
				Params
			};
			object result;
			try
			{
				result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
				// Params is reset to an empty string after the call, so the COM caller never
				// receives the array that the service returns through arrParams.
				Params = "";
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
				Params = "";
			}
			catch (TimeoutException)
			{
				InicializaServer();
				result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
				Params = "";
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
			return result;
		}

		public object AS_DataRequest(string ProviderName, object Data)
		{
			// A Null variant becomes {""}. Any other value must already be an object array, and
			// because this cast runs outside the try, a mismatch throws InvalidCastException
			// straight to the caller.
			object[] data = (!(Data is DBNull)) ? ((object[])Data) : new object[]
			{
				""
			};
			object result;
			try
			{
				result = com.AS_DataRequest(ProviderName, data);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				result = com.AS_DataRequest(ProviderName, data);
			}
			catch (TimeoutException ex)
			{
				// Unlike AS_ApplyUpdates, a timeout here is not retried; it is reported as the
				// exception type name followed by the inactivity message.
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
			return result;
		}

		public object AS_GetProviderNames()
		{
			object result;
			try
			{
				// This call is handled like AS_DataRequest: one retry after a lost connection, and
				// the inactivity message on a timeout.
				result = com.AS_GetProviderNames();
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				result = com.AS_GetProviderNames();
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
			return result;
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			object result;
			try
			{
				result = com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				result = com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
			return result;
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			object result;
			try
			{
				result = com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				result = com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
			return result;
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			try
			{
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				// AS_Execute never rebuilds the channel; a lost connection is reported with that
				// exception's own message.
				throw new COMException(ex.Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
		{
			int result;
			try
			{
				// The input is stored before the call, so later reconnects replay this login even
				// if it fails now.
				g_data_in = p_data_in;
				object[] pDataOUT;
				// The cast is inside the try, so a value that is not an object array ends in the
				// last catch as a COMException.
				result = com.ProgramLogin((object[])p_data_in, out pDataOUT, out p_txtError);
				p_data_out = pDataOUT;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				// A lost connection or timeout does not throw here: the caller gets 0 as the
				// result, the boxed 0 as p_data_out and the exception text in p_txtError.
				p_data_out = 0;
				p_txtError = ex.Message;
				result = 0;
			}
			catch (TimeoutException ex)
			{
				p_data_out = 0;
				p_txtError = ex.Message;
				result = 0;
			}
			catch (Exception ex)
			{
				throw new COMException(ex.Message);
			}
			return result;
		}

		public int Generic(object pDataIN, out object pDataOUT)
		{
			// As in AS_DataRequest, this cast runs outside the try, so a value that is neither
			// Null nor an object array escapes as InvalidCastException.
			object[] arrDataIN = (!(pDataIN is DBNull)) ? ((object[])pDataIN) : new object[]
			{
				""
			};
			int result;
			try
			{
				object[] arrDataOUT;
				result = com.Generic(arrDataIN, out arrDataOUT);
				pDataOUT = arrDataOUT;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				// Generic never retries; a lost connection and a timeout are both reported with
				// the inactivity message.
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
			return result;
		}

		public DateTime BuscarFechaServidor()
		{
			DateTime result;
			try
			{
				result = com.BuscarFechaServidor();
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				// From this method on, the type name and text are joined with two spaces, and a
				// lost connection or timeout is reported with the inactivity message and no retry.
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
			return result;
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			try
			{
				com.ActualizarSalidas(pStCodProg);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
		{
			try
			{
				object[] arrDataOUT;
				// Because this cast is inside the try, a value that is not an object array becomes
				// a COMException naming InvalidCastException.
				com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out arrDataOUT);
				pDataOUT = arrDataOUT;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		public int GenerarRMT(object pDataIN)
		{
			int result;
			try
			{
				result = com.GenerarRMT((object[])pDataIN);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
			return result;
		}

		public void AsignaEmpresa(object pDataIN)
		{
			try
			{
				com.AsignaEmpresa((object[])pDataIN);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
		{
			int result;
			try
			{
				object[] arrDataOUT;
				result = com.EjecutarSQL((object[])pDataIN, out arrDataOUT, out pStError);
				pDataOUT = arrDataOUT;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				// Like AS_ApplyUpdates, EjecutarSQL rebuilds the channel and retries once with the
				// same pDataIN on a lost connection or timeout.
				InicializaServer();
				object[] arrDataOUT;
				result = com.EjecutarSQL((object[])pDataIN, out arrDataOUT, out pStError);
				pDataOUT = arrDataOUT;
			}
			catch (TimeoutException)
			{
				InicializaServer();
				object[] arrDataOUT;
				result = com.EjecutarSQL((object[])pDataIN, out arrDataOUT, out pStError);
				pDataOUT = arrDataOUT;
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
			return result;
		}

		private void InicializaServer()
		{
			// The new channel must exist before the login is replayed, since the session contract
			// keeps login state per channel.
			Set_Appserver(g_servidor, g_puerto);
			// A result of 1 is treated as failure and thrown with the login's error text;
			// ProgramLogin returns 0 instead of throwing on a lost connection, so only 1 stops the
			// caller's retry.
			if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
			{
				throw new COMException(g_Txterror);
			}
		}

		/// <summary>
		/// Replaces the channel and aborts the previous one, which may already be broken when
		/// InicializaServer rebuilds it.
		/// </summary>
		public void Set_Appserver(string servidor, string puerto)
		{
			g_servidor = servidor;
			g_puerto = puerto;
			IAppServerService anterior = com;
			com = new ServiceWrapper<IAppServerService>(servidor, puerto).Channel;
			// Abort is used rather than Close because Close throws on a faulted channel; the cast
			// relies on the channel object also implementing IClientChannel.
			if (anterior != null)
			{
				((IClientChannel)anterior).Abort();
			}
		}

		private void OnChannelFaulted(object sender, EventArgs e)
		{
		}

		public void Dispose()
		{
			if (com != null)
			{
				// Close throws on a faulted channel, so a faulted channel is aborted and any other
				// channel is closed normally.
				if (((IClientChannel)com).State == CommunicationState.Faulted)
				{
					((IClientChannel)com).Abort();
				}
				else
				{
					((IClientChannel)com).Close();
				}
			}
		}
	}
}
