/*
 * Logs a message before and after a method invocation, naming the signature held in a
 * ReflectiveStaticInformation. Both methods share one log4net logger, created once by the static
 * constructor, and briefly switch console text to cyan.
 */
using System;

using CuentaCorriente_Initial;

using log4net;

public class AspectoLogger
{
    static log4net.ILog logger ;

    static System.ConsoleColor color = System.ConsoleColor.Cyan;

    static AspectoLogger()
    {
        log4net.Config.BasicConfigurator.Configure();
        logger = log4net.LogManager.GetLogger(typeof(AspectoLogger));
    }

    public static void LogAntes(ReflectiveStaticInformation info)
    {
        // Saves the current color so it can be restored once the line is logged.
        ConsoleColor stdcolor = System.Console.ForegroundColor ;
        Console.ForegroundColor = color;
        logger.Info(string.Format("Invocando al método \"{0}\".", info.signature));
        Console.ForegroundColor = stdcolor;
    }

    public static void LogDespues(ReflectiveStaticInformation info)
    {
        ConsoleColor stdcolor = System.Console.ForegroundColor ;
        Console.ForegroundColor = color;
        logger.Info(string.Format("Tras la invocación del método \"{0}\".", info.signature));
        Console.ForegroundColor = stdcolor;
    }

    static string ToString(Object[] args)
    {
        string res = "";
        // Each argument gets a trailing space, so two args give "a b "; an empty array returns "".
        foreach (Object arg in args)
            res += arg + " ";
        
        return res;
    }
}
