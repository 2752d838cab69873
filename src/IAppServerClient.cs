/*
 * Declares the COM-visible interface for the login and business operations of AppServerClient; the
 * provider calls stay reachable only through the class interface and the other interface the class
 * implements.
 */
using System;
using System.Runtime.InteropServices;

namespace Gateway.Client
{
	[Guid("339953ED-0FF1-40EC-8166-21FCA58B9327")]
	[ComVisible(true)]
	public interface IAppServerClient
	{
		void Set_Appserver(string servidor, string puerto);
		int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
		int Generic(object pDataIN, out object pDataOUT);
		DateTime BuscarFechaServidor();
		void ActualizarSalidas(string pStCodProg);
		void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
		int GenerarRMT(object pDataIN);
		void AsignaEmpresa(object pDataIN);
		int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
	}
}
