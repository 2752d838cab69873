/*
 * Checks AppServerClient against a live AppServerService on loopback. xUnit builds a new instance
 * of the class for each test, so every test gets its own server, started on a free port with user
 * admin and password clave, and Dispose aborts it. Cliente returns a client aimed at that port,
 * and Conectado returns one that has already logged in. The tests cover how values are converted
 * on the way to and from the service, how errors arrive as COMException, and how the client
 * reconnects after the server restarts. Registro is static and shared by all tests, so entries
 * carry the port to tell them apart.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServer;
using Midas;
using Xunit;

namespace Gateway.Client.Tests
{
	public class AppServerClientTests : IDisposable
	{
		/// <summary>
		/// A field initializer runs before the constructor body, so the port is known when the
		/// constructor starts the server.
		/// </summary>
		private readonly int puerto = PuertoLibre();
		private ServiceHost servidor;

		public AppServerClientTests()
		{
			servidor = AppServerService.Iniciar(puerto, "admin", "clave");
		}

		public void Dispose()
		{
			servidor.Abort();
		}

		private static int PuertoLibre()
		{
			// Port 0 lets the system pick a free port; the listener is stopped at once so the
			// service can bind that port.
			TcpListener escucha = new TcpListener(IPAddress.Loopback, 0);
			escucha.Start();
			int puerto = ((IPEndPoint)escucha.LocalEndpoint).Port;
			escucha.Stop();
			return puerto;
		}

		private AppServerClient Cliente()
		{
			AppServerClient cliente = new AppServerClient();
			cliente.Set_Appserver("localhost", puerto.ToString());
			return cliente;
		}

		private AppServerClient Conectado()
		{
			AppServerClient cliente = Cliente();
			object datos;
			string error;
			Assert.Equal(0, cliente.ProgramLogin(new object[] { "admin", "clave" }, out datos, out error));
			Assert.Equal(new object[] { "admin" }, (object[])datos);
			return cliente;
		}

		[Fact]
		public void Llamada_antes_de_Set_Appserver_es_COMException_con_el_tipo()
		{
			COMException ex = Assert.Throws<COMException>(() => new AppServerClient().BuscarFechaServidor());
			// The message carries the type name of the exception the client raised locally.
			Assert.Contains("System.NullReferenceException", ex.Message);
		}

		[Fact]
		public void ProgramLogin_rechazado_devuelve_1_con_su_error()
		{
			object datos;
			string error;
			// "otra" is the wrong password, so the service returns 1 and an error text ending with
			// the user name.
			Assert.Equal(1, Cliente().ProgramLogin(new object[] { "admin", "otra" }, out datos, out error));
			Assert.Equal("Usuario o clave invalidos: admin", error);
		}

		[Fact]
		public void BuscarFechaServidor_da_la_fecha_del_servidor()
		{
			// Server and test run on the same machine, so a window of one minute either way allows
			// for the round trip.
			Assert.InRange(Conectado().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
		}

		[Fact]
		public void Generic_envia_DBNull_como_arreglo_vacio()
		{
			AppServerClient cliente = Conectado();
			object datos;
			Assert.Equal(2, cliente.Generic(new object[] { "a", "b" }, out datos));
			Assert.Equal(new object[] { "b", "a" }, (object[])datos);
			// DBNull.Value reaches the service as a one-element array, so the returned length is 1
			// and the reversed array comes back as { "" }.
			Assert.Equal(1, cliente.Generic(DBNull.Value, out datos));
			Assert.Equal(new object[] { "" }, (object[])datos);
		}

		[Fact]
		public void BuscarPathProgramaArreglo_devuelve_una_ruta_por_programa()
		{
			object rutas;
			Conectado().BuscarPathProgramaArreglo(new object[] { "NOM", "CON" }, "-p", "A", "U1", out rutas);
			Assert.Equal(new object[] { "A/U1/NOM -p", "A/U1/CON -p" }, (object[])rutas);
		}

		[Fact]
		public void ActualizarSalidas_y_AsignaEmpresa_llegan_al_servidor()
		{
			AppServerClient cliente = Conectado();
			// The port makes this entry unique among the entries that other tests add to the
			// shared Registro.
			cliente.ActualizarSalidas("PRG" + puerto);
			cliente.AsignaEmpresa(new object[] { "E" + puerto });
			Assert.Contains("Salida PRG" + puerto, AppServerService.Registro);
			Assert.Contains("Empresa E" + puerto, AppServerService.Registro);
		}

		[Fact]
		public void GenerarRMT_devuelve_el_resultado_del_servicio()
		{
			Assert.Equal(3, Conectado().GenerarRMT(new object[] { 1, 2, 3 }));
		}

		[Fact]
		public void EjecutarSQL_devuelve_filas_y_error()
		{
			object filas;
			string error;
			Assert.Equal(1, Conectado().EjecutarSQL(new object[] { "SELECT 1" }, out filas, out error));
			Assert.Equal(new object[] { "Fila de SELECT 1" }, (object[])filas);
			Assert.Equal("", error);
		}

		[Fact]
		public void Llamadas_de_proveedor_convierten_lo_que_envian_y_reciben()
		{
			IAppServer proveedor = Conectado();
			object owner = "o", parametros = 7, fila = DBNull.Value;
			int recs, errores;
			// The single value 7 is sent as a one-element array, so RecsOut is 1; the null
			// CommandText leaves an empty field between two pipes.
			Assert.Equal("dsp|5|2||7", proveedor.AS_GetRecords("dsp", 5, out recs, 2, null, ref parametros, ref owner));
			Assert.Equal(1, recs);
			// After the call, the ref argument parametros reads "".
			Assert.Equal("", parametros);
			parametros = DBNull.Value;
			// DBNull.Value is also sent as one element, so recs is 1 again and nothing follows the
			// last pipe.
			Assert.Equal("dsp|-1|0|SELECT|", proveedor.AS_GetRecords("dsp", -1, out recs, 0, "SELECT", ref parametros, ref owner));
			Assert.Equal(1, recs);
			Assert.Equal("dsp|1|", proveedor.AS_DataRequest("dsp", fila));
			Assert.Equal("dsp|2|x,y", proveedor.AS_DataRequest("dsp", new object[] { "x", "y" }));
			Assert.Equal("dsp|o", proveedor.AS_GetParams("dsp", ref owner));
			Assert.Equal("cds|r|3", proveedor.AS_RowRequest("cds", "r", 3, ref owner));
			// The service returns the null Delta unchanged, and the caller receives DBNull.Value.
			Assert.Equal(DBNull.Value, proveedor.AS_ApplyUpdates("dsp", null, 1, out errores, ref owner));
			Assert.Equal("delta", proveedor.AS_ApplyUpdates("dsp", "delta", 1, out errores, ref owner));
			// ErrorCount is Math.Min(1, MaxErrors) = Math.Min(1, 1) = 1.
			Assert.Equal(1, errores);
			proveedor.AS_Execute("dsp", "DELETE", ref parametros, ref owner);
			Assert.Equal("dsp|DELETE|", owner);
			// The session records each provider name on first use, so the result is "dsp,cds" in
			// that order.
			Assert.Equal("dsp,cds", proveedor.AS_GetProviderNames());
		}

		[Fact]
		public void Errores_del_servicio_llegan_como_COMException()
		{
			Assert.Equal("No ha iniciado sesion", Assert.Throws<COMException>(() => Cliente().BuscarFechaServidor()).Message);
			AppServerClient cliente = Conectado();
			// A string where an array is expected surfaces as a COMException naming
			// InvalidCastException.
			Assert.Contains("System.InvalidCastException", Assert.Throws<COMException>(() => cliente.GenerarRMT("R1")).Message);
			cliente.Dispose();
			Assert.Throws<COMException>(() => cliente.GenerarRMT(new object[0]));
		}

		[Fact]
		public void EjecutarSQL_reconecta_y_repite_el_login_tras_reiniciar_el_servidor()
		{
			AppServerClient cliente = Conectado();
			// Aborting the server ends the session, and the new host listens on the same port. The
			// call below still succeeds, which shows the client reconnected and logged in again; a
			// new session without a login would fault with "No ha iniciado sesion".
			servidor.Abort();
			servidor = AppServerService.Iniciar(puerto, "admin", "clave");
			object filas;
			string error;
			Assert.Equal(1, cliente.EjecutarSQL(new object[] { "SELECT 2" }, out filas, out error));
			Assert.Equal(new object[] { "Fila de SELECT 2" }, (object[])filas);
		}

		[Fact]
		public void ProgramLogin_en_canal_caido_devuelve_0_con_el_error()
		{
			AppServerClient cliente = Conectado();
			servidor.Abort();
			object datos;
			string error;
			// On a dropped channel the login returns 0, not the rejection code 1, and sets datos
			// to the integer 0. The failure shows only in the non-empty error text.
			Assert.Equal(0, cliente.ProgramLogin(new object[] { "admin", "clave" }, out datos, out error));
			Assert.Equal(0, datos);
			Assert.NotEmpty(error);
		}
	}
}
