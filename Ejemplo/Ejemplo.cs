extern alias Verde;

using System;
using CuentaCorriente_Initial;
using Utilidades;

namespace Ejemplo
{
    /// <summary>
    /// Hace a mano lo que haría una llamada tejida: los dos aspectos alrededor de un método de
    /// Formateador, y después el Escritor con unos tipos en IL.
    /// </summary>
    class Ejemplo
    {
        static void Main()
        {
            ReflectiveStaticInformation info = new ReflectiveStaticInformation("Around", "Method", "Call",
                "Utilidades.Formateador", "System.String NoKeyWord(System.String)");
            object[] args = new object[] { "método" };

            AspectoLogger.LogAntes(info);
            var resultado = AspectoProfiler.AspectoProfiler.Medir("NoKeyWord", null, args, new Formateador());
            AspectoLogger.LogDespues(info);
            Console.WriteLine("Resultado: {0}.", resultado);

            resultado = Verde::AspectoProfiler.Medir("NoKeyWord", null, args, new Formateador());
            Console.WriteLine("Resultado: {0}.", resultado);

            Escritor escritor = new Escritor(Escritor.donde_escribo.consola_fichero, "Ejemplo.il");
            foreach (Type tipo in new Type[] { typeof(int), typeof(decimal), typeof(string[]), typeof(System.Collections.Generic.List<int>) })
            {
                escritor.Write("// ");
                escritor.PrintTypeInIL(tipo, typeof(Ejemplo).Assembly);
                escritor.WriteLine();
                if (Varios.escBoxeable(tipo) && escritor.BoxUnBox(0, tipo))
                    escritor.WriteLine();
            }
        }
    }
}
