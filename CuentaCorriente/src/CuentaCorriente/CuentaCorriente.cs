/*
 * Models an account balance that can be withdrawn from and deposited into, plus a console demo
 * that makes the same withdrawal three times from one account. Between the withdrawals the demo
 * copies an XML file into the working directory and later deletes it, pausing half a second after
 * each file change. Each phase is announced in white text before the original console colour is
 * restored.
 */
using System;
using System.IO;
using System.Threading;

namespace CuentaCorriente 
{
    class CuentaCorriente
    {
        private decimal saldo;
        private UInt64 numeroCuenta;

        public CuentaCorriente (UInt64 numeroCuenta, decimal saldo)
        {
            this.saldo = saldo;
            this.numeroCuenta = numeroCuenta;
        }

        /// <summary>
        /// A withdrawal succeeds only if importe does not exceed the balance, and then returns
        /// importe. Otherwise it returns 0 and leaves the balance unchanged. For example, a balance
        /// of 10000 and importe 1231.23 leaves 8768.77.
        /// </summary>
        public decimal Reintegro (decimal importe)
        {
            if (importe <= this.saldo)
            {
                this.saldo -= importe;
                return importe;
            }
            return 0;
        }

        /// <summary>
        /// Returns the new balance, not the deposited amount as Reintegro does.
        /// </summary>
        public decimal Ingreso (decimal importe)
        {
            return this.saldo += importe;
        }

        static void Main()
        {
            ConsoleColor colorInicial = Console.ForegroundColor;
            ConsoleColor color = ConsoleColor.White;

            Console.ForegroundColor = color;
            Console.WriteLine ("Ejecución de un reintegro con el aspecto estático AspectoLogger:");
            Console.ForegroundColor = colorInicial;

            // All three withdrawals of 1231.23 succeed, so the balance goes 10000 → 8768.77 →
            // 7537.54 → 6306.31.
            CuentaCorriente cuenta = new CuentaCorriente (1,10000);
            var resultado = cuenta.Reintegro (1231.23m);
            Console.WriteLine ("Resultado: {0}.", resultado);
            Console.WriteLine();

            Console.ForegroundColor = color;
            Console.WriteLine ("Tejiendo dinámicamente el aspecto AspectoProfiler.");
            // Without an overwrite flag, File.Copy throws if the destination file already exists,
            // for example one left by an earlier run.
            File.Copy ("..\\XML\\test_CuentaCorriente.xml", ".\\test_CuentaCorriente_Dynamic.xml");
            Thread.Sleep (500);
            Console.WriteLine ("Ejecución de un reintegro con el aspecto estático AspectoLogger y el dinámico AspectoProfiler:");
            Console.ForegroundColor = colorInicial;
            var resultado2 = cuenta.Reintegro (1231.23m);
            Console.WriteLine ("Resultado: {0}.", resultado2);
            Console.WriteLine();

            Console.ForegroundColor = color;
            Console.WriteLine ("Destejiendo dinámicamente el aspecto AspectoProfiler.");
            // File.Delete does not throw if the file is already gone.
            File.Delete (".\\test_CuentaCorriente_Dynamic.xml");
            Thread.Sleep (500);
            Console.WriteLine ("Ejecución de un reintegro con el aspecto estático AspectoLogger y sin aspectos dinámicos:");
            Console.ForegroundColor = colorInicial;
            var resultado3 = cuenta.Reintegro (1231.23m);
            Console.WriteLine ("Resultado: {0}.", resultado3);
            Console.WriteLine();
        }
    }
}
