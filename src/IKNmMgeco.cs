/*
 * Declares the COM-visible contract of the gateway object: channel setup, login, and calls that
 * take loosely typed objects, which the implementing class converts to object arrays for the
 * service. Set_Appserver has to run before the other calls.
 */
using System;

using System.Runtime.InteropServices;

namespace KNmMgecoBD
{
    [ComVisible(true)]
    [Guid("E339A945-9556-4C06-B218-4B1F7C6014D2")]
    public interface IKNmMgeco
    {
     void Set_Appserver(string servidor, string puerto);
/// <summary>
/// Returns the service's login result; the implementation keeps p_data_in so that it can replay the
/// login after reconnecting.
/// </summary>
int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);
        int Procesar(Object pDataIn, out object pDataOut, out string pStError);
        int Progreso(Object pDataIn, out object pDataOut, out string pStError);
    }
}
