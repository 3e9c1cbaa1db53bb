using System;
using System.Reflection;

/// <summary>
/// AspectoProfiler define el aspecto Profiler, 
/// que permite realizar acciones antes, después 
/// o al rededor de la ejecución de un método.
/// </summary>
public class AspectoProfiler
{
    // Variable estática que sirve para almacenar
    // el color con el que se muestra la medición
    static ConsoleColor color = ConsoleColor.Green;
    
	/// <summary>
    /// Este método se activará siempre que se ejecute
    /// algún método que haya solicitado Profiling.
	/// </summary>
    /// <param name="miembro">El nombre del método ejecutado</param>
    /// <param name="resultado">El resultado del método</param>
    /// <param name="args">El arreglo de parámetros que recibió</param>
    /// <param name="this_obj">la referencia al objeto propietario</param>
    public static object Medir(string miembro, object resultado, object[] args, object this_obj)
    {
        DateTime inicio = DateTime.Now;
        long t1 = inicio.Ticks;
        // The method is looked up by name and arguments among public members, so an overloaded
        // name runs the overload that fits. If the invoked method throws, the exception propagates
        // wrapped in TargetInvocationException and no time is printed.
        object ret = this_obj.GetType().InvokeMember(miembro, BindingFlags.InvokeMethod, null, this_obj, args);
        long t2 = DateTime.Now.Ticks;
        
        // Save the current colour so only the measurement line is shown in green.
        ConsoleColor oldColor = Console.ForegroundColor;
        Console.ForegroundColor = color;
        // A tick is 100 nanoseconds, so dividing by TicksPerMillisecond (10000) gives milliseconds
        // with a fraction, e.g. 25000 ticks prints 2.5.
        Console.WriteLine("Ejecución de \"{0}\" en {1} milisegundos.", miembro, (t2-t1)/(double)TimeSpan.TicksPerMillisecond);
        Console.ForegroundColor = oldColor;
        
        return ret;
    }
}
