/*
 * Calls the logging and profiling aspects directly, with no woven code, and checks what they print
 * on the console. The Medir table puts the three profiler implementations behind one delegate
 * type, so each theory picks one by index with its version argument. Every test sends console
 * output through Ayudas.Capturar and asserts on the captured text. Between them, the tests check
 * the returned value, the timing line and how failures behave.
 */
extern alias Verde;

using System;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using CuentaCorriente_Initial;
using Utilidades;
using Xunit;

namespace Security.Tests
{
    public class AspectosTests
    {
        /// <summary>
        /// Index 0 is the CuentaCorriente_Initial profiler, 1 is the one in the global
        /// AspectoProfiler namespace and 2 is the one reached through the Verde alias; each takes a
        /// method name, an object, the argument array and the target instance.
        /// </summary>
        static readonly Func<string, object, object[], object, object>[] Medir =
        {
            CuentaCorriente_Initial.AspectoProfiler.Medir,
            global::AspectoProfiler.AspectoProfiler.Medir,
            Verde::AspectoProfiler.Medir
        };

        [Fact]
        public void AspectoLogger_registra_la_signatura()
        {
            var info = new ReflectiveStaticInformation("Before", "Method", "Execution",
                "CuentaCorriente.CuentaCorriente", "System.Decimal Reintegro(System.Decimal)");
            string salida = Ayudas.Capturar(() =>
            {
                global::AspectoLogger.LogAntes(info);
                global::AspectoLogger.LogDespues(info);
            });
            Assert.Contains("Invocando al método \"System.Decimal Reintegro(System.Decimal)\".", salida);
            Assert.Contains("Tras la invocación del método \"System.Decimal Reintegro(System.Decimal)\".", salida);
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void Medir_devuelve_el_resultado_e_imprime_el_tiempo(int version)
        {
            object resultado = null;
            // The result is assigned inside the lambda so that both the return value and the
            // printed text can be checked from a single call.
            string salida = Ayudas.Capturar(() =>
                resultado = Medir[version]("NoKeyWord", null, new object[] { "año" }, new Formateador()));
            Assert.Equal("'año'", resultado);
            // The pattern allows digits, dots, commas, E and minus to cover other number formats;
            // the anchors and \r?\n demand exactly one timing line and nothing else.
            Assert.Matches("^Ejecución de \"NoKeyWord\" en [0-9.,E-]+ milisegundos\\.\r?\n$", salida);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void Medir_mide_en_milisegundos_y_propaga_los_errores(int version)
        {
            string salida = Ayudas.Capturar(() =>
                Medir[version]("Sleep", null, null, new CuentaCorriente_Initial.AspectoProfiler()));
            string ms = Regex.Match(salida, "en (.+) milisegundos").Groups[1].Value;
            // The captured text is passed as the message, so a failure shows what was printed;
            // Sleep has to take at least 1000 ms.
            Assert.True(double.Parse(ms, CultureInfo.CurrentCulture) >= 1000, salida);

            Assert.Throws<MissingMethodException>(() => Medir[version]("NoExiste", null, null, new Formateador()));
            // The leading x proves that the invoked method writes its output before the timing
            // line is printed.
            Assert.StartsWith("xEjecución de \"Write\"", Ayudas.Capturar(() =>
                Medir[version]("Write", null, new object[] { "x" }, new Escritor())));
            // A null argument makes NoKeyWord fail inside the invoked method, so it surfaces
            // wrapped in TargetInvocationException, and the empty output shows that no time is
            // printed.
            salida = Ayudas.Capturar(() => Assert.Throws<TargetInvocationException>(() =>
                Medir[version]("NoKeyWord", null, new object[] { null }, new Formateador())));
            Assert.Equal("", salida);
        }
    }
}
