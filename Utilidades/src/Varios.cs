/*
 * Reports whether a reflected type is a value type and so boxable.
 */
using System;

namespace Utilidades
{
    public class Varios
    {
        public static Boolean escBoxeable(Type tipo)
        {
            if (tipo.IsValueType)
                return true;
            return false;
        }

    }
}
