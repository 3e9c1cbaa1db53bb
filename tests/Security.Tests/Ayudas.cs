/*
 * Shared helpers: Raiz finds the folders the programs run from, Capturar records console output
 * and Ejecutar runs a program under mono. Parallel tests are disabled because Console.SetOut
 * changes a setting shared by the whole process, so two captures at once would mix their text.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    static class Ayudas
    {
        /// <summary>
        /// Raiz goes up three directories from the test output folder.
        /// </summary>
        public static readonly string Raiz =
            Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", ".."));

        /// <summary>Lo que la acción escribe en la consola.</summary>
        public static string Capturar(Action accion)
        {
            TextWriter original = Console.Out;
            StringWriter salida = new StringWriter();
            Console.SetOut(salida);
            // The finally block puts the console back even when the action throws, so a failed
            // assertion never leaves later tests redirected.
            try { accion(); }
            finally { Console.SetOut(original); }
            return salida.ToString();
        }

        /// <summary>Arranca un programa con mono, como el README, y devuelve su código y su salida.</summary>
        public static Tuple<int, string> Ejecutar(string carpeta, string programa)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", programa)
            {
                WorkingDirectory = Path.Combine(Raiz, carpeta),
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process proceso = Process.Start(info))
            {
                // All the output is read before waiting, so a full pipe cannot block the child; if
                // it has not exited within 60 seconds, the assertion fails.
                string salida = proceso.StandardOutput.ReadToEnd();
                Assert.True(proceso.WaitForExit(60000));
                return Tuple.Create(proceso.ExitCode, salida);
            }
        }
    }
}
