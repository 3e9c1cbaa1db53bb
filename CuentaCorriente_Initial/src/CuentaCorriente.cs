/*
 * Holds an account balance and number, and Main runs one withdrawal between a log line before and
 * a log line after. The call goes by name through AspectoProfiler.Medir; the 1231.23m decimal
 * argument lets that lookup match Reintegro(decimal).
 */
using System;

namespace CuentaCorriente_Initial
{
    class CuentaCorriente // es una clase simple
    {
        private decimal saldo;
        private ulong numeroCuenta;// entero sin signo ...
        public CuentaCorriente(ulong numeroCuenta, decimal saldo)
        {

            // nos dan el estado inicial en el constructor
            this.saldo = saldo;
            this.numeroCuenta = numeroCuenta;

        }

        // me preguntan el importe ...
        public decimal Reintegro(decimal importe)
        {
            // A withdrawal goes through only if the amount is at most the balance; otherwise the
            // balance stays unchanged and 0 is returned. Example: balance 10000, importe 1231.23
            // leaves 8768.77 and returns 1231.23.
            if (importe <= saldo)
            {
                saldo -= importe;
                return importe;
            }
            else
                return 0;
        }
        public decimal Ingreso(decimal importe)
        {
            return saldo += importe; // siempre ingreso
        }
       
        static void Main()
        {
            CuentaCorriente cc = new CuentaCorriente(1, 10000);
            // - Declaración
            object [] args;
            object retirado;

            // - Paramétros:
            args = new object[] {
                1231.23m};
            ReflectiveStaticInformation infoAntes = new ReflectiveStaticInformation();
            infoAntes.joinPoint = "Reintegro";
            AspectoLogger.LogAntes(infoAntes);

            // - Ejecución
            retirado = AspectoProfiler.Medir("Reintegro", null, args, cc);

            ReflectiveStaticInformation infoDespues = new ReflectiveStaticInformation();
            // Copying the joinPoint makes the after-call log line name the same method as the
            // before-call line.
            infoDespues.joinPoint = infoAntes.joinPoint;
            AspectoLogger.LogDespues(infoDespues);
            Console.WriteLine("Resultado: {0}.", retirado);
        }
    }
}
