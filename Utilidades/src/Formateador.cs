using System;

namespace Utilidades
{
    public class Formateador
    {


        #region Functional
        //----------------------
        public Formateador()
        {
        }

        // Pone entre comillas simples las palabras con pata floja
        public static String NoKeyWord(String cadena)
        {
            // Non-short-circuit | evaluates every test, so cadena must be non-null or this throws.
            // The vowel and ñ checks run on ToLower, so "Á" is matched as well.
            if ( // Por las KeyWords que me he descubierto...
                cadena.CompareTo("error") == 0 |
                cadena.CompareTo("value") == 0 |
                cadena.CompareTo("object") == 0 |
                cadena.CompareTo("method") == 0 |
                // Para que los ? con signo negativo
                cadena.IndexOf("-") != -1 |
                // Para lo de las tildes del boca a boca
                cadena.ToLower().IndexOf("á") != -1 |
                cadena.ToLower().IndexOf("é") != -1 |
                cadena.ToLower().IndexOf("í") != -1 |
                cadena.ToLower().IndexOf("ó") != -1 |
                cadena.ToLower().IndexOf("ú") != -1 |
                // Los kakitos de guion en medio de los espacaios
                cadena.IndexOf("-") != -1 |
                // Del contractual
                cadena.ToLower().IndexOf("ñ") != -1
            ) return "'" + cadena + "'";

            return cadena;
        }

        // Quita la terminación ".s", si la hay
        public static String SaltoLargo(String cadena)
        {
            if (cadena.EndsWith(".s"))
            {
                // Drops exactly the two trailing characters, so "a.s" gives "a" and ".s" gives an
                // empty string.
                return cadena.Substring(0, cadena.Length - 2);
            }
            return cadena;
        }

        // Retorna lo que hay DELANTE del primer corchete o '&', si lo hay,
        // y si no el propio string
        public static String SinCorchetes(String cadena)
        {
            // Cuts at whichever of '[' or '&' comes first, so "Int32[]" and "Int32&" both give
            // "Int32", and "[x" gives an empty string.
            Int32 donde = cadena.IndexOfAny("[&".ToCharArray());
            if ( donde == -1 )
                return cadena;
            return cadena.Substring(0, donde);
        }

        #endregion

    }
// FIN DE CLASE

}
// FIN DE NAMESPACE
