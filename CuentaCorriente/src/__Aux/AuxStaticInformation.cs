/*
 * Holds a fixed table of join-point descriptions for CuentaCorriente.CuentaCorriente. The static
 * constructor fetches the shared reflective-information object, allocates a 100-slot array and
 * fills slots 0–7, each giving advice kind, member kind, join-point kind, target type and method
 * signature. This runs before first use of any static member.
 */
using System;
using AdviceInyected;
using PointCut;
namespace __Aux
{
	public class	AuxStaticInformation 
	{
		public static Interfaces.IReflectiveStaticInformation myReflectiveStaticInformation;
		/// <summary>
		/// Only slots 0–7 are filled; slots 8–99 remain null.
		/// </summary>
		public static Interfaces.ReflectiveStaticInformation []aux;

		public AuxStaticInformation()
		{

		}
		static AuxStaticInformation()
		{
			myReflectiveStaticInformation = Interfaces.MyReflectiveStaticInformation.GetMyReflectiveStaticInformation();
			aux = new Interfaces.ReflectiveStaticInformation[100];
			imprimirRetriveStaticInformation();
		}
		/// <summary>
		/// Public and rewrites slots 0–7 in place, so a repeat call rebuilds the same entries
		/// without growing the table.
		/// </summary>
		public static void imprimirRetriveStaticInformation()
		{
			aux[0] = new Interfaces.ReflectiveStaticInformation("Before","Method","Execution","CuentaCorriente.CuentaCorriente","System.Decimal Reintegro(System.Decimal)","");
			aux[1] = new Interfaces.ReflectiveStaticInformation("After","Method","Execution","CuentaCorriente.CuentaCorriente","System.Decimal Reintegro(System.Decimal)","");
			// Duplicates slot 1; equal entries occupy separate slots, as slots 5–7 also do.
			aux[2] = new Interfaces.ReflectiveStaticInformation("After","Method","Execution","CuentaCorriente.CuentaCorriente","System.Decimal Reintegro(System.Decimal)","");
			aux[3] = new Interfaces.ReflectiveStaticInformation("Before","Method","Execution","CuentaCorriente.CuentaCorriente","System.Decimal Ingreso(System.Decimal)","");
			aux[4] = new Interfaces.ReflectiveStaticInformation("After","Method","Execution","CuentaCorriente.CuentaCorriente","System.Decimal Ingreso(System.Decimal)","");
			aux[5] = new Interfaces.ReflectiveStaticInformation("Around","Method","Call","CuentaCorriente.CuentaCorriente","System.Decimal Reintegro(System.Decimal)","");
			aux[6] = new Interfaces.ReflectiveStaticInformation("Around","Method","Call","CuentaCorriente.CuentaCorriente","System.Decimal Reintegro(System.Decimal)","");
			aux[7] = new Interfaces.ReflectiveStaticInformation("Around","Method","Call","CuentaCorriente.CuentaCorriente","System.Decimal Reintegro(System.Decimal)","");

		}

	}
}
