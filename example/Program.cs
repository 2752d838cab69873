/*
 * Runs every client operation once against the application server whose host, port, user and
 * password come from args[0] to args[3], printing each result. The first login is meant to fail
 * and the second to succeed, and the later calls rely on the session the second one opens. The
 * same client object is used both directly and through its Midas.IAppServer view. The variables
 * owner and parametros are passed by ref, so a provider call can replace the value that the next
 * call receives.
 */
using System;
using Gateway.Client;

namespace Example
{
	/// <summary>
	/// Does the COM client's part: arguments host, port, user, password.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			AppServerClient cliente = new AppServerClient();
			// The AS_ provider calls below go through this interface reference to the same client.
			Midas.IAppServer proveedor = cliente;
			// owner starts as null and parametros as DBNull.Value; after AS_Execute, owner holds
			// what the server wrote back.
			object datos, filas, rutas, owner = null, parametros = DBNull.Value;
			string error;
			int recs, errores;
			// This must come before any call; the tests show that a call without it throws a
			// COMException naming NullReferenceException.
			cliente.Set_Appserver(args[0], args[1]);
			// Prefixing "x" makes the password wrong, so this prints the rejection code and the
			// server's error text.
			Console.WriteLine("Login con clave errada: " + cliente.ProgramLogin(new object[] { args[2], "x" + args[3] }, out datos, out error) + " " + error);
			Console.WriteLine("Login: " + cliente.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error));
			Console.WriteLine("Fecha del servidor: " + cliente.BuscarFechaServidor());
			// The cast to object[] throws InvalidCastException if datos holds anything other than
			// an array.
			Console.WriteLine("Generic: " + cliente.Generic(new object[] { "a", "b" }, out datos) + " " + string.Join(",", (object[])datos));
			cliente.BuscarPathProgramaArreglo(new object[] { "NOMINA" }, "-p", "A", "U1", out rutas);
			Console.WriteLine("Rutas: " + string.Join(",", (object[])rutas));
			cliente.ActualizarSalidas("NOMINA");
			Console.WriteLine("Salida registrada");
			Console.WriteLine("GenerarRMT: " + cliente.GenerarRMT(new object[] { "R1", "R2" }));
			cliente.AsignaEmpresa(new object[] { "E01" });
			Console.WriteLine("Empresa asignada");
			Console.WriteLine("EjecutarSQL: " + cliente.EjecutarSQL(new object[] { "SELECT 1" }, out filas, out error) + " " + string.Join(",", (object[])filas));
			Console.WriteLine("AS_GetRecords: " + proveedor.AS_GetRecords("dspEmpleados", -1, out recs, 0, null, ref parametros, ref owner));
			Console.WriteLine("AS_GetProviderNames: " + proveedor.AS_GetProviderNames());
			Console.WriteLine("AS_GetParams: " + proveedor.AS_GetParams("dspEmpleados", ref owner));
			Console.WriteLine("AS_RowRequest: " + proveedor.AS_RowRequest("dspEmpleados", "fila", 1, ref owner));
			Console.WriteLine("AS_DataRequest: " + proveedor.AS_DataRequest("dspEmpleados", DBNull.Value));
			Console.WriteLine("AS_ApplyUpdates: " + proveedor.AS_ApplyUpdates("dspEmpleados", "delta", 5, out errores, ref owner) + " errores " + errores);
			proveedor.AS_Execute("dspEmpleados", "DELETE", ref parametros, ref owner);
			// AS_Execute returns nothing, so its result is read from owner.
			Console.WriteLine("AS_Execute: " + owner);
			// The tests show that calls on a disposed client throw COMException.
			cliente.Dispose();
		}
	}
}
