/*
 * Exposes one shared IReflectiveStaticInformation, fetched from MyReflectiveStaticInformation when
 * this class first initializes.
 */
using Utilidades;
using Interfaces;


namespace Aux
{
    public class AuxStaticInformation
    {
        /// <summary>
        /// Not readonly, so any caller can replace this shared instance.
        /// </summary>
        public static IReflectiveStaticInformation myReflectiveStaticInformation = MyReflectiveStaticInformation.GetMyReflectiveStaticInformation();
    }
}
