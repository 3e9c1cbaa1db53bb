using System;
using System.Reflection;

namespace AspectoProfiler
{
    public class AspectoProfiler
    {
        /// <summary>
        /// InvokeMember finds only public methods, by name and arguments, so an overloaded name
        /// runs the overload that fits and an unknown name throws MissingMethodException. If the invoked
        /// method throws, the exception arrives wrapped in TargetInvocationException and nothing is
        /// printed. Ticks are 100 ns, so 25000 ticks prints 2.5 milliseconds.
        /// </summary>
        public static object Medir(string miembro, object resultado, object[] args, object this_obj)
        {
            //Obtiene el momento en tiempo (objeto DateTime) de inicio de la ejecución
            DateTime inicio = DateTime.Now;
            //Convierte el objeto DateTime en timestamp (long)
            long inicio_timestamp = inicio.Ticks;

            //Invoca la ejecución del método
            //En esta parte, se ejecutará el método original, buscado por su nombre en el objeto recibido
            var resultado_invoke = this_obj.GetType().InvokeMember(miembro, BindingFlags.InvokeMethod, null, this_obj, args);

            //Obtiene el momento en tiempo (objeto DateTime) del fin de la ejecución
            //En esta línea se obtendrá el momento de tiempo, y por lo tanto, la ejecución del método debe haber acabado ya
            DateTime fin = DateTime.Now;
            //Convierte el objeto DateTime en timestamp (long)
            long fin_timestamp = fin.Ticks;

            //Calcula el tiempo de ejecución restando el timestamp de inicio al de fin
            //La diferencia entre los dos se dividirá por 10,000 (cada tick son 100 nanosegundos, así se convierte de ticks a milisegundos)
            //Así, se obtendrá un double con decimales que será el tiempo de la ejecución en milisegundos
            double tiempo_exec_ms = (fin_timestamp - inicio_timestamp) / (double)TimeSpan.TicksPerMillisecond;
            //Imprime el mensaje de respuesta
            Console.WriteLine("Ejecución de \"{0}\" en {1} milisegundos.", miembro, tiempo_exec_ms);
            // The invoked method's result is returned unchanged, so timing does not alter what
            // callers receive.
            return resultado_invoke;
        }
    }
}
