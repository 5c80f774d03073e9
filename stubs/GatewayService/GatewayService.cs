// Stand-in for the gateway service, the application server in front of the database that
// KNmMgeco calls. It answers each call from the request alone and keeps the providers' data
// packets in memory; the tests host the same class in their own process.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using KNmMgecoBD.ServiceReference;

namespace GatewayStub
{
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class GatewayService : IGatewayService
	{
		static ConcurrentDictionary<string, byte[]> paquetes = new ConcurrentDictionary<string, byte[]>();
		bool logueado;

		public static ServiceHost Abrir(int puerto)
		{
			ServiceHost host = new ServiceHost(typeof(GatewayService));
			host.AddServiceEndpoint(typeof(IGatewayService), new NetTcpBinding(SecurityMode.None),
				"net.tcp://localhost:" + puerto + "/IGatewayService");
			host.Open();
			return host;
		}

		static void Main(string[] args)
		{
			using (ServiceHost host = Abrir(int.Parse(args[0])))
			{
				Console.WriteLine("GatewayService listening at " + host.Description.Endpoints[0].Address + "; Enter stops it");
				// With no console to read (started in the background), it runs until it is killed.
				if (Console.ReadLine() == null)
					Thread.Sleep(Timeout.Infinite);
			}
		}

		void ExigirLogin()
		{
			if (!logueado)
				throw new FaultException("Login required: call ProgramLogin first");
		}

		static int Cuenta(object[] items)
		{
			return items == null ? 0 : items.Length;
		}

		byte[] Paquete(string ProviderName)
		{
			ExigirLogin();
			byte[] paquete;
			paquetes.TryGetValue(ProviderName, out paquete);
			return paquete;
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			string usuario = Cuenta(pDataIN) > 0 ? Convert.ToString(pDataIN[0]) : "";
			string clave = Cuenta(pDataIN) > 1 ? Convert.ToString(pDataIN[1]) : "";
			pDataOUT = new object[] { usuario };
			if (usuario == "" || clave == "")
			{
				pStError = "User and password are required";
				return 1;
			}
			logueado = true;
			pStError = "";
			return 0;
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			ExigirLogin();
			paquetes[ProviderName] = (byte[])Delta;
			ErrorCount = 0;
			return null;
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			ExigirLogin();
			paquetes[ProviderName] = Encoding.UTF8.GetBytes(CommandText ?? "");
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
		{
			RecsOut = Cuenta(Params);
			return Paquete(ProviderName);
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			return Paquete(ProviderName);
		}

		public object AS_GetProviderNames()
		{
			ExigirLogin();
			return string.Join(";", paquetes.Keys.OrderBy(nombre => nombre, StringComparer.Ordinal));
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			ExigirLogin();
			return Cuenta(Data);
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			ExigirLogin();
			return Row;
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			ExigirLogin();
			pDataOUT = pDataIN;
			return Cuenta(pDataIN);
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			pStError = "";
			return Generic(pDataIN, out pDataOUT);
		}

		public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			pStError = "";
			return Generic(pDataIn, out pDataOut);
		}

		public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			pStError = "";
			return Generic(pDataIn, out pDataOut);
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
		{
			Generic(pArrPrograma, out pDataOUT);
		}

		public int GenerarRMT(object[] pDataIN)
		{
			ExigirLogin();
			return Cuenta(pDataIN);
		}

		public DateTime BuscarFechaServidor()
		{
			ExigirLogin();
			return DateTime.Now;
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			ExigirLogin();
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			ExigirLogin();
		}
	}
}
