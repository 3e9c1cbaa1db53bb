/*
 * Logs info-level messages before and after a method call, naming the method from the joinPoint
 * field of a ReflectiveStaticInformation. The static constructor runs log4net's basic
 * configuration once, before either method first logs, and both methods share the one logger it
 * creates.
 */
using System;


namespace CuentaCorriente_Initial
{
    public class AspectoLogger
    {
        private static log4net.ILog logger;

        static AspectoLogger()
        {
            log4net.Config.BasicConfigurator.Configure();
            logger =
                log4net.LogManager.GetLogger(typeof(AspectoLogger));
        }
        public static void LogAntes(ReflectiveStaticInformation info) 
        {
            logger.Info(String.Format("Invocando al método \"{0}\".", info.joinPoint));
        }
        public static void LogDespues(ReflectiveStaticInformation info)
        {
            logger.Info(
                String.Format("Tras la invocación del método \"{0}\".", info.joinPoint));
        }

        private static string ToString(object[] args)
        {
            string msg = "";
            foreach (var arg in args)
                msg += arg + " ";
            return msg;
        }
    }
}
