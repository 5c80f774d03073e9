/*
 * Tests KNmMgeco end to end against GatewayService hosted in this process: each test instance
 * hosts the gateway on a free loopback port and points a fresh KNmMgeco at it. AppServer and
 * Llamadas are two views of that same client, one for the IAppServer provider calls and one for
 * the IKNmMgeco calls. Most tests call Login first, because the gateway faults every call but
 * ProgramLogin from a session that has not logged in. PerderConexion simulates a dropped
 * connection, and the last two tests check which calls recover from it and which report it.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using GatewayStub;
using Midas;
using Xunit;

namespace KNmMgecoBD.Tests
{
	/// <summary>
	/// Each test hosts the gateway stand-in on a free loopback port and connects a new KNmMgeco to
	/// it, as a COM client would.
	/// </summary>
	public class KNmMgecoTests : IDisposable
	{
		/// <summary>
		/// One signature for calls that take data and return an output and an error. Because the
		/// first parameter is object, every method bound to it must take object too, so
		/// EjecutarSQL, Procesar, Progreso and ProgramLogin can be looped over.
		/// </summary>
		delegate int Llamada(object pDataIn, out object pDataOut, out string pStError);

		readonly int puerto;
		ServiceHost host;
		readonly KNmMgeco servidor = new KNmMgeco();
		IAppServer AppServer { get { return servidor; } }
		IKNmMgeco Llamadas { get { return servidor; } }
		object ownerData;

		public KNmMgecoTests()
		{
			// Binding to port 0 lets the system pick a free loopback port, and the listener is
			// stopped so the gateway can bind that same port.
			TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
			libre.Start();
			puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
			libre.Stop();
			host = GatewayService.Abrir(puerto);
			Llamadas.Set_Appserver("localhost", puerto.ToString());
		}

		public void Dispose()
		{
			servidor.Dispose();
			host.Close();
		}

		void Login()
		{
			object salida;
			string error;
			Assert.Equal(0, Llamadas.ProgramLogin(new object[] { "ana", "clave" }, out salida, out error));
		}

		/// <summary>
		/// Closes the host and opens a new one on the same port, which knows no session.
		/// </summary>
		void PerderConexion()
		{
			// The old channel's session is gone and the new service instance starts logged out.
			// Stored packets survive, because the gateway keeps them in a static dictionary.
			host.Close();
			host = GatewayService.Abrir(puerto);
		}

		/// <summary>
		/// Reads from a provider with no packet and returns RecsOut, which the gateway sets to the
		/// length of the Params array it receives, so it shows how the client sent the value.
		/// Params must come back as an empty string.
		/// </summary>
		int RecsOut(object parametros)
		{
			int registros;
			AppServer.AS_GetRecords("dspNinguno", -1, out registros, 0, null, ref parametros, ref ownerData);
			Assert.Equal("", parametros);
			return registros;
		}

		[Fact]
		public void ProgramLogin_AcceptsAGoodLoginAndRefusesAnEmptyPassword()
		{
			object salida;
			string error;
			Assert.Equal(0, Llamadas.ProgramLogin(new object[] { "ana", "clave" }, out salida, out error));
			Assert.Equal(new object[] { "ana" }, salida);
			Assert.Equal("", error);
			Assert.Equal(1, Llamadas.ProgramLogin(new object[] { "ana", "" }, out salida, out error));
			Assert.Equal("User and password are required", error);
		}

		[Fact]
		public void ProviderReads_BringBackWhatTheGatewayComputed()
		{
			Login();
			// The port in the name keeps this provider apart from those of other tests in the
			// gateway's shared static dictionary.
			string proveedor = "dspLectura" + puerto;
			byte[] paquete = { 1, 2, 3 };
			int errores, registros;
			AppServer.AS_ApplyUpdates(proveedor, paquete, -1, out errores, ref ownerData);
			object parametros = new object[] { "a", 2 };
			Assert.Equal(paquete, AppServer.AS_GetRecords(proveedor, -1, out registros, 0, "", ref parametros, ref ownerData));
			Assert.Equal(2, registros);
			Assert.Equal(paquete, AppServer.AS_GetParams(proveedor, ref ownerData));
			Assert.Contains(proveedor, ((string)AppServer.AS_GetProviderNames()).Split(';'));
			Assert.Equal(3, AppServer.AS_DataRequest(proveedor, new object[] { 1, 2, 3 }));
			Assert.Equal("fila", AppServer.AS_RowRequest(proveedor, "fila", 0, ref ownerData));
		}

		[Fact]
		public void ProviderWrites_AreReadBack()
		{
			Login();
			string proveedor = "dspEscritura" + puerto;
			int errores;
			// The gateway returns null here, so the test expects the client to hand back
			// DBNull.Value in its place.
			Assert.Same(DBNull.Value, AppServer.AS_ApplyUpdates(proveedor, new byte[] { 7 }, -1, out errores, ref ownerData));
			Assert.Equal(0, errores);
			Assert.Equal(new byte[] { 7 }, AppServer.AS_GetParams(proveedor, ref ownerData));
			object parametros = null;
			// The gateway stores the command text's UTF-8 bytes as the provider's packet, which
			// AS_GetParams then returns.
			AppServer.AS_Execute(proveedor, "DELETE FROM CLIENTES", ref parametros, ref ownerData);
			Assert.Equal(Encoding.UTF8.GetBytes("DELETE FROM CLIENTES"), AppServer.AS_GetParams(proveedor, ref ownerData));
		}

		[Fact]
		public void CustomCalls_PassTheirDataBothWays()
		{
			Login();
			object salida;
			Assert.Equal(2, Llamadas.Generic(new object[] { "EMPRESA", 1 }, out salida));
			Assert.Equal(new object[] { "EMPRESA", 1 }, salida);
			Assert.InRange(Llamadas.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
			Llamadas.ActualizarSalidas("NM001");
			Llamadas.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "", "A", "ana", out salida);
			Assert.Equal(new object[] { "NM001", "NM002" }, salida);
			Assert.Equal(3, Llamadas.GenerarRMT(new object[] { 1, 2, 3 }));
			Llamadas.AsignaEmpresa(new object[] { "EMPRESA" });
		}

		[Fact]
		public void SqlAndProcesses_ReturnTheCountTheOutputAndNoError()
		{
			Login();
			object[] entrada = { "SELECT 1", 5 };
			foreach (Llamada llamada in new Llamada[] { Llamadas.EjecutarSQL, Llamadas.Procesar, Llamadas.Progreso })
			{
				object salida;
				string error;
				Assert.Equal(2, llamada(entrada, out salida, out error));
				Assert.Equal(entrada, salida);
				Assert.Equal("", error);
			}
		}

		[Fact]
		public void Dispose_ClosesTheChannel()
		{
			Login();
			servidor.Dispose();
			Assert.Throws<COMException>(() => Llamadas.BuscarFechaServidor());
		}

		[Fact]
		public void AS_GetRecords_SendsParamsAsAnArrayAndClearsThem()
		{
			Login();
			// A DBNull and a scalar each arrive as a one-item array and an array arrives as
			// itself, which gives 1, 1 and 3.
			Assert.Equal(1, RecsOut(DBNull.Value));
			Assert.Equal(1, RecsOut(5));
			Assert.Equal(3, RecsOut(new object[] { 1, 2, 3 }));
		}

		[Fact]
		public void DBNull_IsSentAsOneEmptyString()
		{
			Login();
			object salida;
			Assert.Equal(1, Llamadas.Generic(DBNull.Value, out salida));
			Assert.Equal(new object[] { "" }, salida);
			Assert.Equal(1, AppServer.AS_DataRequest("dspNinguno", DBNull.Value));
		}

		[Fact]
		public void Errors_LeaveAsCOMException()
		{
			object salida;
			// There is no login yet, so the gateway faults, and the fault's text is expected as
			// the COMException message.
			Assert.Equal("Login required: call ProgramLogin first",
				Assert.Throws<COMException>(() => Llamadas.Generic(new object[] { 1 }, out salida)).Message);
			KNmMgeco sinServidor = new KNmMgeco();
			sinServidor.Dispose();
			Assert.StartsWith("System.NullReferenceException",
				Assert.Throws<COMException>(() => ((IAppServer)sinServidor).AS_GetProviderNames()).Message);
		}

		[Fact]
		public void LostConnection_RetryingCallsReconnectAndLogInAgain()
		{
			Login();
			PerderConexion();
			// The new host's session is not logged in, so this succeeds only if the client
			// reconnects and logs in again. The 2 is the length of the Params array.
			Assert.Equal(2, RecsOut(new object[] { 1, 2 }));
			PerderConexion();
			object salida;
			string error;
			Assert.Equal(1, Llamadas.Progreso(new object[] { "NM001" }, out salida, out error));
			Assert.Equal(new object[] { "NM001" }, salida);
		}

		/// <summary>
		/// Under Mono a lost connection shows as a timeout, which writes must not resend.
		/// </summary>
		[Fact]
		public void LostConnection_OtherCallsReportIt()
		{
			object salida;
			string error;
			int errores;
			foreach (Action llamada in new Action[] { () => Llamadas.Generic(new object[] { 1 }, out salida),
				() => AppServer.AS_ApplyUpdates("dspNinguno", new byte[] { 1 }, -1, out errores, ref ownerData),
				() => Llamadas.EjecutarSQL(new object[] { "UPDATE CLIENTES SET ACTIVO = 1" }, out salida, out error) })
			{
				Login();
				PerderConexion();
				Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente",
					Assert.Throws<COMException>(llamada).Message);
				// Points the client at the host again before the next call is tried.
				Llamadas.Set_Appserver("localhost", puerto.ToString());
			}
			foreach (Llamada llamada in new Llamada[] { Llamadas.Procesar, Llamadas.ProgramLogin })
			{
				Login();
				PerderConexion();
				// These two calls report the lost connection through a return of 0, an output of 0
				// and a non-empty error rather than by throwing.
				Assert.Equal(0, llamada(new object[] { "ana", "clave" }, out salida, out error));
				Assert.Equal(0, salida);
				Assert.NotEmpty(error);
				Llamadas.Set_Appserver("localhost", puerto.ToString());
			}
		}
	}
}
