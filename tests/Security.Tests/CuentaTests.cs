/*
 * Runs the same withdrawals and deposits on both account classes, each opened with a balance of
 * 100.
 */
using System;
using Xunit;

namespace Security.Tests
{
    public class CuentaTests
    {
        /// <summary>
        /// Withdrawing 100.01 returns 0 and leaves the balance at 100, as the deposit of 0 then
        /// shows; withdrawing 100 returns 100 and leaves 0; depositing 25.5 returns the new
        /// balance, 25.5.
        /// </summary>
        static void Comprobar(Func<decimal, decimal> reintegro, Func<decimal, decimal> ingreso)
        {
            Assert.Equal(0m, reintegro(100.01m));
            Assert.Equal(100m, ingreso(0m));
            Assert.Equal(100m, reintegro(100m));
            Assert.Equal(0m, ingreso(0m));
            Assert.Equal(25.5m, ingreso(25.5m));
        }

        [Fact]
        public void Reintegro_e_Ingreso_de_CuentaCorriente()
        {
            var cuenta = new CuentaCorriente.CuentaCorriente(1, 100m);
            Comprobar(cuenta.Reintegro, cuenta.Ingreso);
        }

        [Fact]
        public void Reintegro_e_Ingreso_de_CuentaCorriente_Initial()
        {
            var cuenta = new CuentaCorriente_Initial.CuentaCorriente(1, 100m);
            Comprobar(cuenta.Reintegro, cuenta.Ingreso);
        }
    }
}
