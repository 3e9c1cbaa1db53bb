/*
 * Tests Escritor's output targets, its printing of types in IL and its box and unbox instructions,
 * along with the Formateador helpers and Varios.escBoxeable. Output is captured from the console,
 * and files are read back where a file target is used. xUnit builds a new instance for each test
 * and calls Dispose afterwards, so each test gets fresh temporary files and they are deleted when
 * it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Utilidades;
using Xunit;

namespace Security.Tests
{
    public class UtilidadesTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates the files empty, which is why otro can be read as zero bytes
        /// after a console-only write.
        /// </summary>
        readonly string fichero = Path.GetTempFileName(), otro = Path.GetTempFileName();

        public void Dispose() { File.Delete(fichero); File.Delete(otro); }

        /// <summary>
        /// A default Escritor writes only to the console, so the captured text is everything it
        /// produced.
        /// </summary>
        static string Escribir(Action<Escritor> accion)
        {
            Escritor escritor = new Escritor();
            return Ayudas.Capturar(() => accion(escritor));
        }

        [Fact]
        public void Escritor_escribe_lo_mismo_en_consola_y_fichero()
        {
            string salida = Ayudas.Capturar(() =>
            {
                Escritor escritor = new Escritor(Escritor.donde_escribo.consola_fichero, fichero);
                escritor.Write("ldarg {0}", 1);
                escritor.WriteLine(" // ñ");
                // A byte array is written as hyphen-separated hex, so B7 and 0A come out as B7-0A.
                escritor.WriteLine(new byte[] { 0xB7, 0x0A });
            });
            Assert.Equal("ldarg 1 // ñ" + Environment.NewLine + "B7-0A" + Environment.NewLine, salida);
            byte[] bytes = File.ReadAllBytes(fichero);
            // The file starts with FF FE, the UTF-16 little-endian byte order mark; ReadAllText
            // detects it, so the ñ compares equal to the console text.
            Assert.Equal(new byte[] { 0xFF, 0xFE }, new[] { bytes[0], bytes[1] });
            Assert.Equal(salida, File.ReadAllText(fichero));
        }

        [Fact]
        public void Escritor_solo_escribe_donde_se_le_pide()
        {
            string salida = Ayudas.Capturar(() =>
                new Escritor(Escritor.donde_escribo.solo_fichero, fichero).WriteLine("box"));
            Assert.Equal("", salida);
            Assert.Equal("box" + Environment.NewLine, File.ReadAllText(fichero));

            salida = Ayudas.Capturar(() =>
                new Escritor(Escritor.donde_escribo.solo_consola, otro).WriteLine("box"));
            Assert.Equal("box" + Environment.NewLine, salida);
            Assert.Empty(File.ReadAllBytes(otro));
        }

        /// <summary>
        /// Anidada is a nested type in the calling assembly, so it is printed with a slash
        /// separator and no assembly in brackets.
        /// </summary>
        public class Anidada { }

        /// <summary>
        /// The trailing spaces are part of the expected output: primitives use IL keywords, other
        /// value types get valuetype, types from other assemblies get their assembly in brackets,
        /// and generic arguments appear between angle brackets.
        /// </summary>
        [Theory]
        [InlineData(typeof(int), "int32 ")]
        [InlineData(typeof(uint), "uint32 ")]
        [InlineData(typeof(decimal), "valuetype [mscorlib]System.Decimal ")]
        [InlineData(typeof(Anidada), "class Security.Tests.UtilidadesTests/Anidada ")]
        [InlineData(typeof(Escritor.donde_escribo), "valuetype [Utilidades]Utilidades.Escritor/donde_escribo ")]
        [InlineData(typeof(List<string>), "class [mscorlib]System.Collections.Generic.List`1<  class [mscorlib]System.String >  ")]
        public void PrintTypeInIL_escribe_el_tipo_en_IL(Type tipo, string esperado)
        {
            Assert.Equal(esperado, Escribir(e => e.PrintTypeInIL(tipo, typeof(UtilidadesTests).Assembly)));
        }

        [Fact]
        public void PrintTypeInILField_con_posicion_escribe_los_argumentos_por_indice()
        {
            // Passing a position prints the generic arguments as !0 and !1 instead of naming the
            // types.
            string salida = Escribir(e => e.PrintTypeInILField(typeof(Dictionary<string, int>), typeof(UtilidadesTests).Assembly, 0));
            Assert.Equal("class [mscorlib]System.Collections.Generic.Dictionary`2< !0 , !1  >  ", salida);
        }

        [Fact]
        public void BoxUnBox_boxea_y_desboxea_los_tipos_de_su_tabla()
        {
            bool boxeado = false;
            // Mode 0 writes the box instruction with two leading spaces and no newline, and
            // returns true; DateTime is not in the table, so it writes nothing and returns false.
            Assert.Equal("  box [mscorlib]System.Int32", Escribir(e => boxeado = e.BoxUnBox(0, typeof(int))));
            Assert.True(boxeado);
            Assert.Equal("", Escribir(e => boxeado = e.BoxUnBox(0, typeof(DateTime))));
            Assert.False(boxeado);

            string n = Environment.NewLine;
            // Mode 1 casts reference types with castclass, while a value type gets unbox followed
            // by ldobj.
            Assert.Equal("castclass string[]" + n, Escribir(e => e.BoxUnBox(1, typeof(string[]))));
            Assert.Equal("  unbox [mscorlib]System.Decimal" + n + "  ldobj [mscorlib]System.Decimal" + n,
                Escribir(e => e.BoxUnBox(1, typeof(decimal))));
        }

        [Fact]
        public void BoxPrimitiveEnum_y_UnBoxPrimitiveEnum()
        {
            string n = Environment.NewLine;
            // The enum is boxed as its underlying type, Int32.
            Assert.Equal("box [mscorlib]System.Int32" + n, Escribir(e => e.BoxPrimitiveEnum(typeof(Escritor.donde_escribo))));
            Assert.Equal("box [mscorlib]System.Decimal" + n, Escribir(e => e.BoxPrimitiveEnum(typeof(decimal))));
            Assert.Equal("unbox.any [mscorlib]System.Decimal" + n, Escribir(e => e.UnBoxPrimitiveEnum(typeof(decimal))));
        }

        /// <summary>
        /// An IL keyword, a name with a hyphen and a name with a non-ASCII letter are put in single
        /// quotes, while a plain identifier comes back unchanged.
        /// </summary>
        [Theory]
        [InlineData("object", "'object'")]
        [InlineData("a-b", "'a-b'")]
        [InlineData("método", "'método'")]
        [InlineData("año", "'año'")]
        [InlineData("cuenta", "cuenta")]
        public void NoKeyWord_entrecomilla_lo_que_IL_no_acepta(string nombre, string esperado)
        {
            Assert.Equal(esperado, Formateador.NoKeyWord(nombre));
        }

        [Fact]
        public void SaltoLargo_y_SinCorchetes()
        {
            // Only an exact .s suffix is removed, so br.sx stays as it is; SinCorchetes removes []
            // and & in either order and leaves a bare name untouched.
            Assert.Equal("br", Formateador.SaltoLargo("br.s"));
            Assert.Equal("br.sx", Formateador.SaltoLargo("br.sx"));
            Assert.Equal("Int32", Formateador.SinCorchetes("Int32[]&"));
            Assert.Equal("Int32", Formateador.SinCorchetes("Int32&[]"));
            Assert.Equal("Int32", Formateador.SinCorchetes("Int32"));
        }

        [Fact]
        public void escBoxeable_solo_para_tipos_valor()
        {
            Assert.True(Varios.escBoxeable(typeof(int)));
            Assert.False(Varios.escBoxeable(typeof(string)));
        }
    }
}
