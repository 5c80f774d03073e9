// Does what a Delphi client does with KNmMgeco: Example.exe <host> <port> <user> <password>
using System;
using System.Linq;
using System.Text;
using KNmMgecoBD;
using Midas;

/// <summary>
/// Runs the calls a Delphi client makes against one KNmMgeco, printing each result, with host,
/// port, user and password taken from the command line.
/// </summary>
static class Example
{
	/// <summary>
	/// Formats a call's output for the console: an object array prints its items in braces, e.g. {
	/// EMPRESA, 1 }, and anything else goes through Convert.ToString, so null prints as an empty
	/// string.
	/// </summary>
	static string Texto(object valor)
	{
		return valor is object[] ? "{ " + string.Join(", ", (object[])valor) + " }" : Convert.ToString(valor);
	}

	static int Main(string[] args)
	{
		KNmMgeco servidor = new KNmMgeco();
		servidor.Set_Appserver(args[0], args[1]);
		object salida;
		string error;
		int codigo = servidor.ProgramLogin(new object[] { args[2], args[3] }, out salida, out error);
		Console.WriteLine("ProgramLogin: code " + codigo + ", output " + Texto(salida) + ", error '" + error + "'");
		// A nonzero code means the login was refused, so the connection is released and the
		// process exits with 1 before any provider call.
		if (codigo != 0)
		{
			servidor.Dispose();
			return 1;
		}

		// The same object serves the provider calls through IAppServer here and the custom calls
		// through IKNmMgeco below.
		IAppServer appServer = servidor;
		object ownerData = null;
		int errores, registros;
		byte[] paquete = Encoding.UTF8.GetBytes("CLIENTES|1;Ana|2;Luis");
		appServer.AS_ApplyUpdates("dspClientes", paquete, -1, out errores, ref ownerData);
		Console.WriteLine("AS_ApplyUpdates(dspClientes): " + errores + " errors");
		object parametros = DBNull.Value;
		byte[] leido = (byte[])appServer.AS_GetRecords("dspClientes", -1, out registros, 0, "", ref parametros, ref ownerData);
		// The packet read back for dspClientes is compared byte by byte with the one applied
		// above.
		Console.WriteLine("AS_GetRecords(dspClientes): " + Encoding.UTF8.GetString(leido) + ", equal to the packet applied: " + leido.SequenceEqual(paquete));
		Console.WriteLine("AS_GetProviderNames: " + appServer.AS_GetProviderNames());

		IKNmMgeco llamadas = servidor;
		Console.WriteLine("BuscarFechaServidor: " + llamadas.BuscarFechaServidor());
		int cuenta = llamadas.Generic(new object[] { "EMPRESA", 1 }, out salida);
		Console.WriteLine("Generic: " + cuenta + " items, echo " + Texto(salida));
		servidor.Dispose();
		return 0;
	}
}
