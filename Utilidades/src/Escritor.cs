/*
 * Writes text, bytes and characters to the console, to a file, or to both, with the destination
 * fixed when the object is built, and uses those writes to emit IL assembler text for reflected
 * types and for box and unbox instructions. Each Write overload checks the destination mode on its
 * own, and each WriteLine overload is a Write followed by the empty WriteLine. PrintTypeInIL and
 * PrintTypeInILField build an IL type name from its kind keyword, a foreign-assembly prefix, the
 * nested separator and any generic arguments, and hand primitives to PrintPrimitiveType. BoxUnBox
 * matches a type name, with any array or by-ref suffix stripped by Formateador.SinCorchetes,
 * against a two-column keyword table. The file writer exists only after the two-argument
 * constructor.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;

namespace Utilidades
{
    public class Escritor
    {
        /// <summary>
        /// Selects the destination; consola_fichero passes both the console test and the file test
        /// in every Write, so output goes to both.
        /// </summary>
        public enum donde_escribo
        {
            solo_consola = 0,
            solo_fichero = 1,
            consola_fichero = 2
        }

        #region Variables Globales
        //------------------------
        private String[,] array_box;
        /// <summary>
        /// Null after the parameterless constructor, whose console-only mode never reaches the file
        /// branches; it is flushed after every write, so the file keeps up with each call.
        /// </summary>
        private StreamWriter sw;
        /// <summary>
        /// Set only in the constructors, so the destination cannot change for the life of the
        /// object.
        /// </summary>
        private donde_escribo escribe_en;
        #endregion


        #region Functional
        //----------------------

        public Escritor()
        {
            // Column 0 holds the IL keyword and column 1 the short System type name. BoxUnBox finds
            // a type by its name in column 1 and prints column 1 when it boxes and column 0 when it
            // unboxes, so both columns must stay paired row by row.
            this.array_box = new String[,] 
            {
                {"bool", "Boolean"},
                {"char", "Char"},
                {"object", "Object"},
                {"string", "String"},
                {"float32", "Single"},
                {"float64", "Double"},
                {"int8", "SByte"},
                {"int16", "Int16"},
                {"int32", "Int32"},
                {"int64", "Int64"},
                {"Decimal", "Decimal"},
                {"native int", "IntPtr"},
                {"native unsigned int", "UIntPtr"},
                {"typedref", "TypedReference"},
                {"unsigned int8", "Byte"},
                {"unsigned int16", "UInt16"},
                {"unsigned int32", "UInt32"},
                {"unsigned int64", "UInt64"}
            };
            // Console only, so sw stays null and no file branch runs.
            this.escribe_en = donde_escribo.solo_consola;
        }


        /// <summary>
        /// The file is created whatever opcion is, even solo_consola, in which case it stays empty.
        /// </summary>
        public Escritor(donde_escribo opcion, String nombre_fichero)
        {
            // Same table as the parameterless constructor; BoxUnBox depends on the rows staying
            // paired.
            this.array_box = new String[,] 
            {
                {"bool", "Boolean"},
                {"char", "Char"},
                {"object", "Object"},
                {"string", "String"},
                {"float32", "Single"},
                {"float64", "Double"},
                {"int8", "SByte"},
                {"int16", "Int16"},
                {"int32", "Int32"},
                {"int64", "Int64"},
                {"Decimal", "Decimal"},
                {"native int", "IntPtr"},
                {"native unsigned int", "UIntPtr"},
                {"typedref", "TypedReference"},
                {"unsigned int8", "Byte"},
                {"unsigned int16", "UInt16"},
                {"unsigned int32", "UInt32"},
                {"unsigned int64", "UInt64"}
            };
            this.escribe_en = opcion;

            // Append is false, so an existing file is overwritten; Encoding.Unicode writes UTF-16
            // little-endian.
            this.sw = new StreamWriter(nombre_fichero, false, System.Text.Encoding.Unicode);


        }

        // No ends with CRLF
        public void Write(String cadena)
        {
            // The two checks are independent rather than if/else, which is what lets
            // consola_fichero write to both places.
            if (this.escribe_en == donde_escribo.solo_consola
                || this.escribe_en == donde_escribo.consola_fichero)
                System.Console.Write(cadena);
            if (this.escribe_en == donde_escribo.solo_fichero
                || this.escribe_en == donde_escribo.consola_fichero)
            {
                this.sw.Write(cadena);
                // Flushing after each write makes the text reach the file at once instead of
                // waiting in the writer's buffer.
                this.sw.Flush();
            }
        }


        // No ends with CRLF
        public void Write(Byte[] cadena)
        {
            // BitConverter.ToString gives two uppercase hex digits per byte joined by hyphens,
            // e.g. {0x0A, 0xFF} becomes "0A-FF"; an empty array writes nothing.
            if (this.escribe_en == donde_escribo.solo_consola
                || this.escribe_en == donde_escribo.consola_fichero)
                System.Console.Write(BitConverter.ToString(cadena));
            if (this.escribe_en == donde_escribo.solo_fichero
                || this.escribe_en == donde_escribo.consola_fichero)
            {
                this.sw.Write(BitConverter.ToString(cadena));
                this.sw.Flush();
            }
        }


        // No ends with CRLF
        public void Write(Char c)
        {
            if (this.escribe_en == donde_escribo.solo_consola
                || this.escribe_en == donde_escribo.consola_fichero)
                System.Console.Write(c);
            if (this.escribe_en == donde_escribo.solo_fichero
                || this.escribe_en == donde_escribo.consola_fichero)
            {
                this.sw.Write(c);
                this.sw.Flush();
            }
        }


        public void Write(Byte b)
        {
            // The "x" format gives lowercase hex without padding, so 10 prints "a" and 255 prints
            // "ff", unlike the padded uppercase pairs of the Byte[] overload.
            if (this.escribe_en == donde_escribo.solo_consola
                || this.escribe_en == donde_escribo.consola_fichero)
                System.Console.Write("{0:x}", b);
            if (this.escribe_en == donde_escribo.solo_fichero
                || this.escribe_en == donde_escribo.consola_fichero)
            {
                this.sw.Write("{0:x}", b);
                this.sw.Flush();
            }
        }


        // No ends with CRLF
        public void Write(String cadena, params object[] args)
        {
            // cadena is a composite format string, so braces in it are read as placeholders for
            // args.
            if (this.escribe_en == donde_escribo.solo_consola
                || this.escribe_en == donde_escribo.consola_fichero)
                System.Console.Write(cadena, args);
            if (this.escribe_en == donde_escribo.solo_fichero
                || this.escribe_en == donde_escribo.consola_fichero)
            {
                this.sw.Write(cadena, args);
                this.sw.Flush();
            }
        }

        // Ends with one CRLF
        public void WriteLine()
        {
            if (this.escribe_en == donde_escribo.solo_consola
                || this.escribe_en == donde_escribo.consola_fichero)
                System.Console.WriteLine();
            if (this.escribe_en == donde_escribo.solo_fichero
                || this.escribe_en == donde_escribo.consola_fichero)
            {
                this.sw.WriteLine();
                this.sw.Flush();
            }
        }

        // Ends with one CRLF
        public void WriteLine(String cadena)
        {
            // Each WriteLine overload goes through the matching Write, so the destination check
            // happens once per part.
            this.Write(cadena);
            this.WriteLine();
        }

        // Ends with one CRLF
        public void WriteLine(Char c)
        {
            this.Write(c);
            this.WriteLine();
        }

        // Ends with one CRLF
        public void WriteLine(Byte b)
        {
            this.Write(b);
            this.WriteLine();
        }

        // Ends with one CRLF
        public void WriteLine(Byte[] cadena)
        {
            this.Write(cadena);
            this.WriteLine();
        }

        // Ends with one CRLF
        public void WriteLine(String cadena, params object[] args)
        {
            this.Write(cadena, args);
            this.WriteLine();
        }



        /// <summary>
        /// Prints the IL form of a type with no newline. Primitives and the names Void, Void[],
        /// Char and Char[] go to PrintPrimitiveType; other arrays such as Int32[] fall to the
        /// second branch, which prints "valuetype System.Int32[] " through the element type and
        /// ToString.
        /// </summary>
        public void PrintTypeInIL(Type t, Assembly este_assembly)
        {
            if ( // Para lo de los tipos primitivos
                t.IsPrimitive
                || t.Name.Equals("Void")
                || t.Name.Equals("Void[]")
                || t.Name.Equals("Char")
                || t.Name.Equals("Char[]")
            )
            {
                PrintPrimitiveType(t);
            }
            else // Para lo de los tipos no primitivos
            {
                Type variable_clase;
                // HasElementType is true for arrays, by-ref and pointer types, so the keyword
                // below is chosen from the element type; an array of a struct gets "valuetype".
                if (t.HasElementType) // Por los arrays de globales
                    variable_clase = t.GetElementType();
                else
                    variable_clase = t;

                // Interfaces are not classes but are abstract, so they also get "class ".
                if (variable_clase.IsValueType || variable_clase.IsEnum) this.Write("valuetype ");
                else if (variable_clase.IsClass || variable_clase.IsAbstract) this.Write("class ");

                // Por si no pertenece al mismo assembly...
                if (!este_assembly.Equals(t.Assembly))
                    this.Write("[" + t.Assembly.GetName().Name + "]");

                if (!t.IsGenericType)
                {
                    // ToString gives the full name with "+" between nesting levels, which is
                    // replaced by the IL "/" separator, e.g. "Ns.Outer+Inner" prints
                    // "Ns.Outer/Inner ".
                    this.Write(t.ToString().Replace("+", "/") + " ");
                }
                else // Es un tipo Genérico!!
                {
                    // Name keeps the backtick arity, e.g. "List`1", and only one level of nesting
                    // is written through DeclaringType.
                    if (t.IsNested) // Para las clases que son declaradas dentro de otras de los assemblys importados
                        this.Write(t.Namespace + "." + t.DeclaringType.Name + "/" + t.Name);
                    else
                        this.Write(t.Namespace + "." + t.Name);

                    // Example from another assembly, Dictionary<string, int>: "class
                    // [mscorlib]System.Collections.Generic.Dictionary`2<  class
                    // [mscorlib]System.String, int32  >  ". Non-primitive value-type arguments get
                    // no keyword.
                    if (t.GetGenericArguments().GetLength(0) != 0)
                    {
                        this.Write("< ");
                        Type[] tipos_genericos = t.GetGenericArguments();
                        for (Int32 i = 0; i < tipos_genericos.GetLength(0); i++)
                        {
                            if (i > 0)
                                this.Write(", ");
                            if (tipos_genericos[i].IsPrimitive == false)
                            {
                                if (tipos_genericos[i].IsClass == true)
                                    this.Write(" class ");
                                if (!este_assembly.Equals(tipos_genericos[i].Assembly))
                                    this.Write("[" + tipos_genericos[i].Assembly.GetName().Name + "]");
                                this.Write(tipos_genericos[i].Namespace + "."
                                    + tipos_genericos[i].Name);
                            }
                            else if (tipos_genericos[i].IsPrimitive == true)
                                this.PrintPrimitiveType(tipos_genericos[i]);
                        } // Fin del for
                        this.Write(" >  ");
                    } // Fin del if de que si hay tipos genericos dentro que si

                }
            }       
        }



        /// <summary>
        /// Same output as PrintTypeInIL except for generic arguments: any position other than -1
        /// prints each argument by index, so List&lt;T&gt; ends in "List`1&lt; !0  &gt;  ", while
        /// -1 prints the actual argument types.
        /// </summary>
        public void PrintTypeInILField(Type t, Assembly este_assembly, Int32 position)
        {
            if ( // Para lo de los tipos primitivos
                t.IsPrimitive
                || t.Name.Equals("Void")
                || t.Name.Equals("Void[]")
                || t.Name.Equals("Char")
                || t.Name.Equals("Char[]")
            )
            {
                PrintPrimitiveType(t);
            }
            else // Para lo de los tipos no primitivos
            {
                Type variable_clase;
                if (t.HasElementType) // Por los arrays de globales
                    variable_clase = t.GetElementType();
                else
                    variable_clase = t;

                if (variable_clase.IsValueType || variable_clase.IsEnum) this.Write("valuetype ");
                else if (variable_clase.IsClass || variable_clase.IsAbstract) this.Write("class ");

                // Por si no pertenece al mismo assembly...
                if (!este_assembly.Equals(t.Assembly))
                    this.Write("[" + t.Assembly.GetName().Name + "]");

                if (!t.IsGenericType)
                {
                    this.Write(t.ToString().Replace("+", "/") + " ");
                }
                else // Es un tipo Genérico!!
                {
                    if (t.IsNested) // Para las clases que son declaradas dentro de otras de los assemblys importados
                        this.Write(t.Namespace + "." + t.DeclaringType.Name + "/" + t.Name);
                    else
                        this.Write(t.Namespace + "." + t.Name);

                    if (t.GetGenericArguments().GetLength(0) != 0)
                    {
                        this.Write("< ");
                        Type[] tipos_genericos = t.GetGenericArguments();
                        for (Int32 i = 0; i < tipos_genericos.GetLength(0); i++)
                        {
                            if (i > 0)
                                this.Write(", ");
                            // position is only compared with -1; its value is not otherwise used.
                            if (position != -1)
                            {
                                this.Write("!" + i + " ");
                            }
                            else
                            {
                                if (tipos_genericos[i].IsPrimitive == false)
                                {
                                    if (tipos_genericos[i].IsClass == true)
                                        this.Write(" class ");
                                    if (!este_assembly.Equals(tipos_genericos[i].Assembly))
                                        this.Write("[" + tipos_genericos[i].Assembly.GetName().Name + "]");
                                    this.Write(tipos_genericos[i].Namespace + "."
                                        + tipos_genericos[i].Name);
                                }
                                else if (tipos_genericos[i].IsPrimitive == true)
                                    this.PrintPrimitiveType(tipos_genericos[i]);
                            }
                        } // Fin del for
                        this.Write(" >  ");
                    } // Fin del if de que si hay tipos genericos dentro que si
                }
            }
        }



        // Función que SOLO imprime los tipos primitivos
        public void PrintPrimitiveType(Type t)
        {
            // Matches the exact Name, so a name not listed, such as Boolean[] or UInt64[], prints
            // nothing. Each keyword is followed by a space, and Byte prints "unsigned int8" while
            // UInt16 prints "uint16".
            if (t.Name.Equals("Boolean"))
                this.Write("bool ");
            else if (t.Name.Equals("Object"))
                this.Write("object ");
            else if (t.Name.Equals("Object[]"))
                this.Write("object[] ");
            else if (t.Name.Equals("Char"))
                this.Write("char ");
            else if (t.Name.Equals("Char[]"))
                this.Write("char[] ");
            else if (t.Name.Equals("Int32"))
                this.Write("int32 ");
            else if (t.Name.Equals("Int32[]"))
                this.Write("int32[] ");
            else if (t.Name.Equals("Int64"))
                this.Write("int64 ");
            else if (t.Name.Equals("Double"))
                this.Write("float64 ");
            else if (t.Name.Equals("Single"))
                this.Write("float32 ");
            else if (t.Name.Equals("Float"))
                this.Write("float32 ");
            else if (t.Name.Equals("Float32"))
                this.Write("float32 ");
            else if (t.Name.Equals("Decimal"))
                this.Write("decimal ");
            else if (t.Name.Equals("UInt64"))
                this.Write("uint64 ");
            else if (t.Name.Equals("UInt32"))
                this.Write("uint32 ");
            else if (t.Name.Equals("UInt16"))
                this.Write("uint16 ");
            else if (t.Name.Equals("SByte"))
                this.Write("int8 ");
            else if (t.Name.Equals("UIntPtr"))
                this.Write("native uint ");
            else if (t.Name.Equals("Int64[]"))
                this.Write("int64[] ");
            else if (t.Name.Equals("Int16"))
                this.Write("int16 ");
            else if (t.Name.Equals("Int16[]"))
                this.Write("int16[] ");
            else if (t.Name.Equals("Void"))
                this.Write("void ");
            else if (t.Name.Equals("Void[]"))
                this.Write("void[] ");
            else if (t.Name.Equals("String"))
                this.Write("string ");
            else if (t.Name.Equals("String[]"))
                this.Write("string[] ");
            else if (t.Name.Equals("Byte"))
                this.Write("unsigned int8 ");
            else if (t.Name.Equals("Byte[]"))
                this.Write("unsigned int8[] ");
            else if (t.Name.Equals("IntPtr"))
                this.Write("native int ");
            else if (t.Name.Equals("IntPtr[]"))
                this.Write("native int[] ");
        }




        //
        // Función de BOXEO / UNBOXEO (VALORES PRIMITIVOS Y STRING)
        // OJO: "tipo" es exactamente el tipo no primitivo, no con las cosas
        // Boxea si ese tipo es primitivo, y devuelve true si lo fue
        public Boolean BoxUnBox(Int32 sentido, Type tipo)
        {
            Boolean es_primitivo = false;
            Int32 h = 1; // para el array_box
            // The type name, such as "Int32", is matched in column 1, and h is the column that is
            // printed. With sentido 0, "  box [mscorlib]System.Int32" is written without a newline.
            // With sentido 1, the keyword is printed.
            if (sentido == 1)
                h = 0; // para el array_box inverso

            // The loop stops at the first matching row because es_primitivo becomes true. Any
            // sentido other than 0 or 1 keeps h at 1 but still takes the unbox branch, printing
            // column 1 names.
            for (Int32 i = 0; ((i < this.array_box.GetLength(0)) && (es_primitivo == false)); i++)
            {
                // Stripping the suffix lets "Int32[]" and "Int32&" match the "Int32" row.
                if (this.array_box[i, 1].Equals(Formateador.SinCorchetes(tipo.Name)))
                {
                    if (sentido == 0)
                    {
                        // Si es BOX, lo hago, si no al buen tuntun
                        this.Write("  box [mscorlib]System." + array_box[i, h]);
                    }
                    else // Si es UNBOX...
                    {
                        // Marks where an array or by-ref suffix starts so castclass can put it
                        // back. Example: String[] is a class, matches "String", and prints
                        // "castclass string[]".
                        Int32 donde = tipo.Name.IndexOfAny("&[".ToCharArray());
                        if (tipo.IsClass) // Si es CLASS
                            this.WriteLine("castclass " + array_box[i, h] 
                                + (donde == -1 ? "" : tipo.Name.Substring(donde)));
                        else if(!tipo.Name.Equals("Decimal"))
                        {
                            this.WriteLine("  unbox " + array_box[i, h]);
                            this.WriteLine("  ldobj " + array_box[i, h]);
                        }
                        else
                        {
                            // Decimal's column 0 is "Decimal", not an IL keyword, so it is written
                            // as the full name "[mscorlib]System.Decimal".
                            this.WriteLine("  unbox [mscorlib]System." + array_box[i, h]);
                            this.WriteLine("  ldobj [mscorlib]System." + array_box[i, h]);
                        }
                    }
                    es_primitivo = true;
                }
            }

            // True only when a row matched; on false nothing was written.
            return es_primitivo;
        }


        //
        // Función de BOXEO / UNBOXEO (ENUM, VALUETYPE)
        //
        // Aplica el BOXEO OBJECT
        public void BoxPrimitiveEnum(Type tipo)
        {
            // The three tests are independent, and a type that passes none of them writes nothing.
            // Primitives use their full name, e.g. "box [mscorlib]System.Int32".
            if (tipo.IsPrimitive)
                this.WriteLine("box [mscorlib]" + tipo.ToString());
            // Enums are boxed as System.Int32.
            if (tipo.IsEnum)
                this.WriteLine("box [mscorlib]System.Int32");
            // Decimal is not primitive, so it needs its own check to be boxed.
            if (tipo.ToString().Equals("System.Decimal"))
                this.WriteLine("box [mscorlib]" + tipo.ToString());
        }


        // Aplica el UNBOXEO OBJECT
        public void UnBoxPrimitiveEnum(Type tipo)
        {
            if (tipo.IsPrimitive)
                this.WriteLine("unbox.any [mscorlib]" + tipo.ToString());
            // Enums are unboxed as System.Int32, matching BoxPrimitiveEnum.
            if (tipo.IsEnum)
                this.WriteLine("unbox.any [mscorlib]System.Int32");
            // Decimal is not primitive, so it needs its own check to be unboxed.
            if (tipo.ToString().Equals("System.Decimal"))
                this.WriteLine("unbox.any [mscorlib]" + tipo.ToString());
        }

        #endregion

    }
}
