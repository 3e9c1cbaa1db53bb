using System;
using System.Reflection;
using System.Threading;
using System.Runtime.Remoting.Messaging;

namespace CuentaCorriente_Initial
{
    class AspectoProfiler
    {
        public static object
            Medir(string miembro, object resultado, object[] args, object this_obj)
        {
            long fhInicio = DateTime.Now.Ticks;
            // Looks the method up by name at run time; a misspelt name gives null and the call
            // fails.
            var response = this_obj.GetType().GetMethod(miembro).Invoke(this_obj, args);
            long fhFinal = DateTime.Now.Ticks;
            // Ticks are 100 ns each, so 12345 ticks divided by 10000 reports 1.2345 milliseconds.
            string msg =
                String.Format("Ejecución de \"{0}\" en {1} milisegundos.",
                miembro, (fhFinal - fhInicio) / ((double)TimeSpan.TicksPerMillisecond));
            Console.WriteLine(msg);
            return response;
        }
        public void Sleep()
        {
            Thread.Sleep(1000);
        }
    }
}
