/*
 * Names the relative service path for one web service and the operations it offers.
 */
using System;
using AppPacientes.Helpers;

namespace AppPacientes.Resources.ServicioWeb
{
    /// <summary>
    /// Each enum member's integer value comes from its position, so adding members anywhere but at
    /// the end changes those values.
    /// </summary>
    public static class CallMe
    {
        // WSDL: ICallMe
        // http:\\10.10.91.14\Servicios\CallMe.svc?WSDL
        public static string UriTemplate => "CallMe.svc";

        public enum Metodo
        {
            RegistrarCallMe
        }
    }
}
