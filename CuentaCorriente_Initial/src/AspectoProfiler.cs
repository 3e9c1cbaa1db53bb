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
            // Looks the method up by name and arguments at run time, so an overloaded name runs the
            // overload that fits; a misspelt name throws MissingMethodException.
            var response = this_obj.GetType().InvokeMember(miembro, BindingFlags.InvokeMethod, null, this_obj, args);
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
