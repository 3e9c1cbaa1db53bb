/*
 * Runs the built programs under mono through Ayudas.Ejecutar and checks their exit code and
 * output.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Security.Tests
{
    public class ProgramasTests
    {
        /// <summary>
        /// Dinamico is the XML file in the CuentaCorriente bin folder that must not remain after a
        /// normal run.
        /// </summary>
        static readonly string Dinamico = Path.Combine(Ayudas.Raiz, "CuentaCorriente", "bin", "test_CuentaCorriente_Dynamic.xml");

        [Fact]
        public void CuentaCorriente_reintegra_tres_veces_y_no_deja_el_xml()
        {
            var r = Ayudas.Ejecutar("CuentaCorriente/bin", "CuentaCorriente.exe");
            Assert.Equal(0, r.Item1);
            // A successful run prints the result line three times.
            Assert.Equal(3, Regex.Matches(r.Item2, @"Resultado: 1231\.23\.").Count);
            Assert.False(File.Exists(Dinamico));
        }

        [Fact]
        public void CuentaCorriente_falla_si_quedo_el_xml_de_una_ejecucion_interrumpida()
        {
            // Creating the file beforehand imitates an interrupted run; the program must then exit
            // with an error after printing only one result.
            File.WriteAllText(Dinamico, "<aspecto/>");
            try
            {
                var r = Ayudas.Ejecutar("CuentaCorriente/bin", "CuentaCorriente.exe");
                Assert.NotEqual(0, r.Item1);
                Assert.Single(Regex.Matches(r.Item2, @"Resultado: 1231\.23\."));
            }
            finally { File.Delete(Dinamico); }
        }

        [Fact]
        public void CuentaCorriente_Initial_registra_mide_y_reintegra()
        {
            var r = Ayudas.Ejecutar("CuentaCorriente_Initial/bin", "CuentaCorriente_Initial.exe");
            Assert.Equal(0, r.Item1);
            Assert.Contains("Invocando al método \"Reintegro\".", r.Item2);
            // Unlike the direct aspect tests, this pattern accepts only digits, dots and commas.
            Assert.Matches("Ejecución de \"Reintegro\" en [0-9.,]+ milisegundos\\.", r.Item2);
            Assert.Contains("Tras la invocación del método \"Reintegro\".", r.Item2);
            Assert.Contains("Resultado: 1231.23.", r.Item2);
        }
    }
}
