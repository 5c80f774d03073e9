/*
 * Provides a COM-callable object that forwards each call over a WCF session channel held in com,
 * converting COM-style arguments (object, DBNull) to the object arrays the service contract
 * expects and back. Set_Appserver builds the channel, and ProgramLogin saves its input so that
 * InicializaServer can rebuild the channel from the saved host and port and log in again. On a
 * CommunicationException, the AS_ methods except AS_Execute, plus EjecutarSQL and Progreso,
 * reconnect and retry once; AS_GetRecords and Progreso do the same on timeouts. Other caught
 * failures are rethrown as COMException, except in ProgramLogin and Procesar, which report
 * communication failures and timeouts through a 0 result and an error string.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using Midas;
using KactusDiscovery;



namespace KNmMgecoBD
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("626499A2-0009-438A-9E81-CC7056EDED29")]
	[ProgId("KNmMgecoBD.KNmMgeco")]
	public class KNmMgeco : IKNmMgeco, IAppServer, IDisposable
	{
		/// <summary>
		/// Session channel to the gateway service; it is null until Set_Appserver runs and is
		/// replaced on every later call to it, including the reconnect inside InicializaServer.
		/// </summary>
		ServiceReference.IGatewayService com;
		/// <summary>
		/// Fixed text appended after the exception type name when a timeout, or in several methods
		/// a communication failure, is rethrown as COMException.
		/// </summary>
		private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
		/// <summary>
		/// Login input saved by ProgramLogin and replayed by InicializaServer; it stays null if no
		/// login has run yet.
		/// </summary>
		private object g_data_in;
		/// <summary>
		/// Output and error text of the replayed login; g_Txterror becomes the COMException message
		/// when the replay returns 1.
		/// </summary>
		private object g_data_out;
		private string g_Txterror;
		/// <summary>
		/// Host and port saved by Set_Appserver so that InicializaServer can rebuild the channel
		/// with the same endpoint.
		/// </summary>
		private string g_servidor;
		private string g_puerto;

		/// <summary>
		/// Creates no channel. Until Set_Appserver runs, com is null, so every service call fails
		/// with a NullReferenceException, which that method's catch-all rethrows as COMException.
		/// </summary>
		public KNmMgeco()
		{
		}


		/// <summary>
		/// Called from catch blocks before a retry. The method rebuilds the channel, then replays
		/// the saved login on it, so the new session is logged in before the original call is
		/// repeated.
		/// </summary>
		private void InicializaServer()
		{
			//Esta funcion es para solucionar el probmela del serverOut time out.
			//si estuviera conectado intenta reconectarce si no que lance el error de la desconexion
			Set_Appserver(g_servidor, g_puerto);
			if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
			{
				// Only a result of 1 throws. Because ProgramLogin turns a communication failure or
				// timeout into 0, such a failure during the replay does not throw here, and the
				// caller goes on to its retry.
				throw new COMException(g_Txterror);
			}
		}

		/// <summary>
		/// A null result from the service is returned as DBNull.Value, which COM receives as a null
		/// variant rather than a null reference.
		/// </summary>
		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors,
				   out int ErrorCount, ref object OwnerData)
		{
			try
			{
				object oresult = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if (oresult == null)
					return DBNull.Value;
				return oresult;
			}

			catch (System.ServiceModel.FaultException FaultE)
			{
				// This catch must stay ahead of the CommunicationException one: FaultException
				// derives from CommunicationException, so reordering them would make service
				// faults trigger a reconnect and retry.
				throw new COMException(FaultE.Message);
			}

			catch (System.ServiceModel.CommunicationException)
			{
				InicializaServer();
				// Retried once only: if the second call fails, the exception escapes this catch
				// unconverted, not as a COMException. A timeout is not retried, because the first
				// call may already have applied the delta on the server.
				object oresult = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if (oresult == null)
					return DBNull.Value;
				return oresult;
			}

			catch (System.TimeoutException VarTime)
			{
				// A timeout is reported as the type name followed by the fixed Message text; the
				// exception's own message is dropped.
				throw new COMException(VarTime.GetType().FullName + Message);
			}

			catch (Exception VarEx)
			{
				// The type name and the message are joined with no separator, for example
				// "System.InvalidCastExceptionSpecified cast is not valid."
				throw new COMException(VarEx.GetType().FullName + VarEx.Message);
			}
		}

		/// <summary>
		/// The contract takes Params as object[], so the inputs are normalized first. A null
		/// CommandText becomes "", a DBNull Params becomes "", and any non-array value is wrapped
		/// in a one-element array: Params = 5 sends {5}, and DBNull sends {""}.
		/// </summary>
		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut,
			int Options, string CommandText,
			ref object Params, ref object OwnerData)
		{
			if (CommandText == null)
				CommandText = "";

			if (Params is DBNull)
			{
				Params = "";
			}
			Object[] values;

			if (Params is Object[] && !(Params is DBNull))
				values = (Object[])Params;
			else
			{
				values = new object[1];
				values[0] = Params;
			}
			try
			{
				// values goes by ref, so the service may replace it with the array it sends back.
				object oresult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref values, ref OwnerData);
				// Params is reset to "" after every successful call, so any array the service
				// returned through values never reaches the COM caller.
				Params = "";
				return oresult;
			}
			catch (System.ServiceModel.FaultException FaultE)
			{
				throw new COMException(FaultE.Message);
			}

			catch (System.ServiceModel.CommunicationException)
			{
				InicializaServer();
				object oresult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref values, ref OwnerData);
				Params = "";
				return oresult;
			}

			catch (System.TimeoutException)
			{
				// Unlike AS_ApplyUpdates, a timeout here also reconnects and retries once with the
				// same normalized values.
				InicializaServer();
				object oresult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref values, ref OwnerData);
				Params = "";
				return oresult;
			}
			catch (Exception VarEx)
			{
				throw new COMException(VarEx.GetType().FullName + VarEx.Message);
			}
		}

		/// <summary>
		/// The cast runs before the try, so non-DBNull Data that is not an object array raises
		/// InvalidCastException unconverted. A null Data passes as a null array, and DBNull is sent
		/// as {""}.
		/// </summary>
		public object AS_DataRequest(string ProviderName, object Data)
		{
			Object[] values;
			if (!(Data is DBNull))
				values = (Object[])Data;
			else
			{
				values = new object[1];
				values[0] = "";
			}
			try
			{
				return com.AS_DataRequest(ProviderName, values);
			}
			catch (System.ServiceModel.FaultException FaultE)
			{
				throw new COMException(FaultE.Message);
			}

			catch (System.ServiceModel.CommunicationException)
			{
				// The retry reuses the values array built before the try.
				InicializaServer();
				return com.AS_DataRequest(ProviderName, values);
			}

			catch (System.TimeoutException VarTime)
			{
				throw new COMException(VarTime.GetType().FullName + Message);
			}
			catch (Exception VarEx)
			{
				throw new COMException(VarEx.GetType().FullName + VarEx.Message);
			}

		}


		public object AS_GetProviderNames()
		{
			try
			{
				return com.AS_GetProviderNames();
			}
			catch (System.ServiceModel.FaultException FaultE)
			{
				throw new COMException(FaultE.Message);
			}

			catch (System.ServiceModel.CommunicationException)
			{
				InicializaServer();
				return com.AS_GetProviderNames();
			}

			catch (System.TimeoutException VarTime)
			{
				throw new COMException(VarTime.GetType().FullName + Message);
			}
			catch (Exception VarEx)
			{
				throw new COMException(VarEx.GetType().FullName + VarEx.Message);
			}
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			try
			{
				// OwnerData goes by ref, so the service's value flows back to the COM caller.
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (System.ServiceModel.FaultException FaultE)
			{
				throw new COMException(FaultE.Message);
			}

			catch (System.ServiceModel.CommunicationException)
			{
				InicializaServer();
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}

			catch (System.TimeoutException VarTime)
			{
				throw new COMException(VarTime.GetType().FullName + Message);
			}
			catch (Exception VarEx)
			{
				throw new COMException(VarEx.GetType().FullName + VarEx.Message);
			}
		}

		/// <summary>
		/// Row is forwarded as is, without the array conversion applied to Data in AS_DataRequest.
		/// </summary>
		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			try
			{
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}

			catch (System.ServiceModel.FaultException FaultE)
			{
				throw new COMException(FaultE.Message);
			}

			catch (System.ServiceModel.CommunicationException)
			{
				InicializaServer();
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}

			catch (System.TimeoutException VarTime)
			{
				throw new COMException(VarTime.GetType().FullName + Message);
			}
			catch (Exception VarEx)
			{
				throw new COMException(VarEx.GetType().FullName + VarEx.Message);
			}

		}

		/// <summary>
		/// Unlike the other AS_ methods, a communication failure here is not retried; it is
		/// rethrown with the exception's own message.
		/// </summary>
		public void AS_Execute(string ProviderName, string CommandText,
							   ref object Params, ref object OwnerData)
		{
			try
			{
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
			catch (System.ServiceModel.FaultException FaultE)
			{
				throw new COMException(FaultE.Message);
			}

			catch (System.ServiceModel.CommunicationException VarCom)
			{
				throw new COMException(VarCom.Message);
			}

			catch (System.TimeoutException VarTime)
			{
				throw new COMException(VarTime.GetType().FullName + Message);
			}
			catch (Exception VarEx)
			{
				throw new COMException(VarEx.GetType().FullName + VarEx.Message);
			}

		}




		//***********************************PERSONALIZADOS********************************


		public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
		{
			try
			{
				g_data_in = p_data_in;//Lo Guardo para que en caso de desconexion vuelva a conectar
				Object[] v_dataIn;

				// The input must be an object array. Any other type makes the cast throw, and that
				// exception is rethrown as COMException with only its message, without the type
				// name.
				v_dataIn = (Object[])p_data_in;

				Object[] pDataOUT;
				int iRetorno;
				// The return value is passed through untouched; InicializaServer treats 1 as a
				// failed login.
				iRetorno = com.ProgramLogin(v_dataIn, out pDataOUT, out p_txtError);
				p_data_out = pDataOUT;
				return iRetorno;

			}

			catch (System.ServiceModel.FaultException FaultE)
			{
				throw new COMException(FaultE.Message);
			}

			catch (System.ServiceModel.CommunicationException VarCom)
			{
				// A communication failure or timeout does not throw. The caller gets 0, the
				// message in p_txtError and a boxed int 0 in p_data_out, so it has to check
				// p_txtError to tell this apart from a service result of 0.
				p_data_out = 0;
				p_txtError = VarCom.Message;
				return 0;
			}

			catch (System.TimeoutException VarTime)
			{
				p_data_out = 0;
				p_txtError = VarTime.Message;
				return 0;
			}

			catch (Exception VarEx)
			{
				throw new COMException(VarEx.Message);
			}

		}

		/// <summary>
		/// DBNull input is sent as the one-element array {""}. Any other input has to be an object
		/// array already, and because the cast runs before the try, a wrong type escapes as
		/// InvalidCastException.
		/// </summary>
		public int Generic(object pDataIN, out object pDataOUT)
		{
			Object[] pDataINObjec;
			if (pDataIN is DBNull)
			{
				pDataINObjec = new Object[1];
				pDataINObjec[0] = "";
			}
			else
				pDataINObjec = (Object[])pDataIN;
			try
			{
				Object[] pDataOUTObjec;
				int retObject = com.Generic(pDataINObjec, out pDataOUTObjec);
				pDataOUT = pDataOUTObjec;
				return retObject;
			}

			catch (System.ServiceModel.FaultException FaultE)
			{
				throw new COMException(FaultE.Message);
			}

			catch (System.ServiceModel.CommunicationException VarCom)
			{
				// There is no reconnect here: a communication failure is rethrown at once, using
				// the same format as a timeout.
				throw new COMException(VarCom.GetType().FullName + Message);
			}

			catch (System.TimeoutException VarTime)
			{
				throw new COMException(VarTime.GetType().FullName + Message);
			}
			catch (Exception VarEx)
			{
				throw new COMException(VarEx.GetType().FullName + VarEx.Message);
			}
		}

		/// <summary>
		/// Errors here and in the methods below put two spaces between the type name and the text,
		/// unlike the AS_ methods.
		/// </summary>
		public DateTime BuscarFechaServidor()
		{
			try
			{
				return com.BuscarFechaServidor();
			}

			catch (System.ServiceModel.FaultException FaultE)
			{
				throw new COMException(FaultE.Message);
			}

			catch (System.ServiceModel.CommunicationException VarCom)
			{
				throw new COMException(VarCom.GetType().FullName + "  " + Message);
			}

			catch (System.TimeoutException VarTime)
			{
				throw new COMException(VarTime.GetType().FullName + "  " + Message);
			}
			catch (Exception VarEx)
			{
				throw new COMException(VarEx.GetType().FullName + "  " + VarEx.Message);
			}

		}

		public void ActualizarSalidas(string pStCodProg)
		{
			try
			{
				com.ActualizarSalidas(pStCodProg);
				return;
			}

			catch (System.ServiceModel.FaultException FaultE)
			{
				throw new COMException(FaultE.Message);
			}

			catch (System.ServiceModel.CommunicationException VarCom)
			{
				throw new COMException(VarCom.GetType().FullName + "  " + Message);
			}

			catch (System.TimeoutException VarTime)
			{
				throw new COMException(VarTime.GetType().FullName + "  " + Message);
			}
			catch (Exception VarEx)
			{
				throw new COMException(VarEx.GetType().FullName + "  " + VarEx.Message);
			}

		}
		public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
		{
			try
			{
				// The cast runs inside the try, so a wrong input type is rethrown as COMException
				// with its type name.
				Object[] pArrProgramaObject = (Object[])pArrPrograma;
				Object[] pDataOUTObjec;
				com.BuscarPathProgramaArreglo(pArrProgramaObject, pStParams, pStTipUsua, pStCodUsua, out pDataOUTObjec);
				pDataOUT = pDataOUTObjec;
				return;
			}


			catch (System.ServiceModel.FaultException FaultE)
			{
				throw new COMException(FaultE.Message);
			}

			catch (System.ServiceModel.CommunicationException VarCom)
			{
				throw new COMException(VarCom.GetType().FullName + "  " + Message);
			}

			catch (System.TimeoutException VarTime)
			{
				throw new COMException(VarTime.GetType().FullName + "  " + Message);
			}
			catch (Exception VarEx)
			{
				throw new COMException(VarEx.GetType().FullName + "  " + VarEx.Message);
			}
		}

		public int GenerarRMT(object pDataIN)
		{
			try
			{
				Object[] pDataINObjec = (Object[])pDataIN;
				// The service's int result is returned directly, and nothing is retried.
				return com.GenerarRMT(pDataINObjec);

			}
			catch (System.ServiceModel.FaultException FaultE)
			{
				throw new COMException(FaultE.Message);
			}

			catch (System.ServiceModel.CommunicationException VarCom)
			{
				throw new COMException(VarCom.GetType().FullName + "  " + Message);
			}

			catch (System.TimeoutException VarTime)
			{
				throw new COMException(VarTime.GetType().FullName + "  " + Message);
			}
			catch (Exception VarEx)
			{
				throw new COMException(VarEx.GetType().FullName + "  " + VarEx.Message);
			}
		}
		public void AsignaEmpresa(object pDataIN)
		{
			try
			{
				// A wrong input type is rethrown as COMException, and a communication failure is
				// not retried.
				Object[] pDataINObjec = (Object[])pDataIN;
				com.AsignaEmpresa(pDataINObjec);

			}
			catch (System.ServiceModel.FaultException FaultE)
			{
				throw new COMException(FaultE.Message);
			}

			catch (System.ServiceModel.CommunicationException VarCom)
			{
				throw new COMException(VarCom.GetType().FullName + "  " + Message);
			}

			catch (System.TimeoutException VarTime)
			{
				throw new COMException(VarTime.GetType().FullName + "  " + Message);
			}
			catch (Exception VarEx)
			{
				throw new COMException(VarEx.GetType().FullName + "  " + VarEx.Message);
			}
		}

		/// <summary>
		/// The method returns the service's int together with its output array and error text. Only
		/// a communication failure leads to a reconnect and one retry.
		/// </summary>
		public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
		{
			try
			{
				Object[] pDataINObjec;
				pDataINObjec = (Object[])pDataIN;
				Object[] pDataOUTObjec;
				int m_Num;
				m_Num = com.EjecutarSQL(pDataINObjec, out pDataOUTObjec, out pStError);
				pDataOUT = pDataOUTObjec;
				return m_Num;


			}
			catch (System.ServiceModel.FaultException FaultE)
			{
				throw new COMException(FaultE.Message);
			}

			catch (System.ServiceModel.CommunicationException)
			{
				InicializaServer();
				Object[] pDataOUTObjec;
				int m_Num;
				Object[] pDataINObjec2;
				// The input is cast again because the variable from the try block is out of scope
				// here; the retry sends the same array. A timeout is not retried, because the
				// statement may already have run on the server.
				pDataINObjec2 = (Object[])pDataIN;
				m_Num = com.EjecutarSQL(pDataINObjec2, out pDataOUTObjec, out pStError);
				pDataOUT = pDataOUTObjec;
				return m_Num;
			}

			catch (System.TimeoutException VarTime)
			{
				throw new COMException(VarTime.GetType().FullName + "  " + Message);
			}
			catch (Exception VarEx)
			{
				throw new COMException(VarEx.GetType().FullName + "  " + VarEx.Message);
			}

		}

		/// <summary>
		/// Failure handling matches ProgramLogin: a communication failure or a timeout gives 0, the
		/// message in pStError and a boxed 0 in pDataOut, with no reconnect or retry.
		/// </summary>
		public int Procesar(object pDataIn, out object pDataOut, out string pStError)
		{
			try
			{
				Object[] pDataInObjec = (Object[])pDataIn;

				Object[] pDataOutObjec;
				int RetObject;
				RetObject = com.Procesar(pDataInObjec, out pDataOutObjec, out pStError);
				pDataOut = pDataOutObjec;
				return RetObject;

			}

			catch (System.ServiceModel.FaultException FaultE)
			{
				throw new COMException(FaultE.Message);
			}

			catch (System.ServiceModel.CommunicationException VarCom)
			{
				pDataOut = 0;
				pStError = VarCom.Message;
				return 0;
			}

			catch (System.TimeoutException VarTime)
			{
				pDataOut = 0;
				pStError = VarTime.Message;
				return 0;
			}

			catch (Exception VarEx)
			{
				throw new COMException(VarEx.GetType().FullName + "  " + VarEx.Message);
			}
		}

		/// <summary>
		/// Both communication failures and timeouts reconnect and retry once. Each handler casts
		/// pDataIn again, since the try block's local is not in scope there.
		/// </summary>
		public int Progreso(object pDataIn, out object pDataOut, out string pStError)
		{
			try
			{
				Object[] pDataInObjec;
				pDataInObjec = (Object[])pDataIn;
				Object[] pDataOutObjec;

				int RetObject;
				RetObject = com.Progreso(pDataInObjec, out pDataOutObjec, out pStError);
				pDataOut = pDataOutObjec;
				return RetObject;

			}

			catch (System.ServiceModel.FaultException FaultE)
			{
				throw new COMException(FaultE.Message);
			}

			catch (System.ServiceModel.CommunicationException)
			{
				InicializaServer();
				Object[] pDataOutObjec;
				Object[] pDataInObjec2;

				int RetObject;
				pDataInObjec2 = (Object[])pDataIn;
				RetObject = com.Progreso(pDataInObjec2, out pDataOutObjec, out pStError);
				pDataOut = pDataOutObjec;
				return RetObject;
			}

			catch (System.TimeoutException)
			{
				InicializaServer();
				Object[] pDataOutObjec;
				Object[] pDataInObjec2;

				int RetObject;
				pDataInObjec2 = (Object[])pDataIn;
				RetObject = com.Progreso(pDataInObjec2, out pDataOutObjec, out pStError);
				pDataOut = pDataOutObjec;
				return RetObject;
			}

			catch (Exception VarEx)
			{
				throw new COMException(VarEx.GetType().FullName + "  " + VarEx.Message);
			}


		}






		

		/// <summary>
		/// The arguments are kept for InicializaServer. The old channel is aborted before the new
		/// one replaces it.
		/// </summary>
		public void Set_Appserver(string servidor, string puerto)
		{
			g_servidor = servidor;
			g_puerto = puerto;
			// Skipped on the first call, when no channel exists yet.
			if (com != null)
				((IClientChannel)com).Abort();
			// Every method reads com at call time, so from here on all calls go through the new
			// channel, including retries already inside a catch block.
			com = new ServiceWrapper<ServiceReference.IGatewayService>(servidor, puerto).Channel;
		}

		private void OnChannelFaulted(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// A faulted channel is aborted, because Close throws on a faulted WCF channel; a channel
		/// in any other state is closed. The method does nothing if Set_Appserver never ran.
		/// </summary>
		public void Dispose()
		{
			if (com == null)
			{
				return;
			}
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
