/*
 * Emits IL assembly text through an Escritor to weave advice calls into rewritten methods. Some
 * methods pack a method's arguments into object[] or Param[] locals and later push them back.
 * Others emit the advice call for execution, call and field-access join points. The dynamic forms
 * walk the runtime advice list through Register.JoinPoints and IExecute, while the static forms
 * call the advice's type and behaviour directly. The remaining methods start and stop a watcher
 * thread in Main. Labels and locals are built from the caller's id string, and snippets share
 * locals such as V_<id>_pila, _aux, _retorno and _this only by name, so the caller must declare
 * them and emit each writer before its reader.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Runtime.Remoting;
using Interfaces;
using ClrTest.Reflection;
using Utilidades;
using PointCut;
using Aux;

namespace Injection
{
    /// <summary>
    /// Encapsulates the additional code injected in a method to call the advices. 
    /// This class is not placed in the main inyector from performance matters.
    /// </summary>
    class GeneradorCodigoIL
    {
        /// <summary>
        /// This variable is used to put the instructions in the file. 
        /// </summary>
        private Escritor escribe;

        /// <summary>
        /// Generates remote code ?
        /// </summary>
        private bool wantRemoteWeaved;


        /// <summary>
        /// Constructor for GeneradorCodigoIL class
        /// </summary>
        /// <param name="escribe">Used to write the instructions in the file</param>
        /// <param name="wantRemoteWeaved">Generates remote code ? </param>
        public GeneradorCodigoIL(Escritor escribe, bool wantRemoteWeaved)
        {
            // Both values are kept for every later call: escribe receives all emitted text, and
            // wantRemoteWeaved decides whether the dynamic advice lookups and the daemon start-up
            // include the remoting branch.
            this.escribe = escribe;
            this.wantRemoteWeaved = wantRemoteWeaved;
        }



        /// <summary>
        /// To upload in the stack the parameter list of <c>methodBase</c>
        /// </summary>
        /// <param name="methodBase">The field to modify</param>
        /// <param name="este_assembly">assembly</param>
        /// <param name="cadena">A unique id </param>
        public void CargaParametros(MethodBase methodBase, Assembly este_assembly, String cadena)
        {
            //To obtain the parameter list
            ParameterInfo[] parameterInfo = methodBase.GetParameters();

            // With no parameters nothing at all is written, not even the end marker, so
            // V_<cadena>_2 is never assigned by this method in that case.
            if (parameterInfo.Length > 0) {
                // The array length is the parameter count. With cadena IL_007c_0 and two
                // parameters this becomes IL_007c_0_INI_0027: ldc.i4 2, followed by the newarr and
                // the stloc into V_IL_007c_0_2.
                escribe.WriteLine(cadena + "_INI_0027:  ldc.i4 " + parameterInfo.Length
                    + "//number of positions of the auxiliary array");
                // newarr consumes the length pushed just before and leaves the new
                // Interfaces.Param array on the stack. The next instruction parks it in the local
                // so that each field store below can reload it.
                escribe.WriteLine(cadena + "_INI_0028:  newarr     [Interfaces]Interfaces.Param" +
                    "   //to create the array");
                escribe.WriteLine(cadena + "_INI_002d:  stloc V_" + cadena +
                    "_2//local AOP param    ");


                // Each parameter gets three groups of instructions, one per field (name, type,
                // val). Every group reloads the array, the index and the element address, because
                // stfld consumes the address it writes through. Labels take the form
                // <cadena>_PA<i>_<offset>, so parameter 1 of id X yields X_PA1_002e, X_PA1_002f
                // and so on, which keeps labels unique across parameters.
                for (int i = 0; i < parameterInfo.Length; i++) {
                    //Name of the Param object
                    escribe.WriteLine("//parameter " + i);
                    escribe.WriteLine(cadena + "_PA" + i +
                        "_002e:  ldloc V_" + cadena + "_2//to store the local1 variable for Param");
                    escribe.WriteLine(cadena + "_PA" + i +
                        "_002f:  ldc.i4 " + i + "   //position " + i);
                    // ldelema yields the address of slot i rather than a copy, so the following
                    // stfld writes the name into the array element in place.
                    escribe.WriteLine(cadena + "_PA" + i +
                        "_0030:  ldelema    [Interfaces]Interfaces.Param" +
                        "   //to store the element that it is in Param");
                    // The parameter name is embedded verbatim between quotes as a string literal.
                    escribe.WriteLine(cadena + "_PA" + i +
                        "_0035:  ldstr      \"" + parameterInfo[i].Name +
                        "\"    //value of the parameter name");
                    escribe.WriteLine(cadena + "_PA" + i +
                        "_003a:  stfld      string " + 
                        "[Interfaces]Interfaces.Param::name  " + 
                        "//to introduce the top of the stack in the name field");

                    escribe.WriteLine(cadena + "_PA" + i +
                        "_003f:  ldloc V_" + cadena + "_2//to store the local1 variable for Param");
                    escribe.WriteLine(cadena + "_PA" + i +
                        "_0040:  ldc.i4 " + i + "   //position " + i);
                    escribe.WriteLine(cadena + "_PA" + i +
                        "_0041:  ldelema    [Interfaces]Interfaces.Param" +
                        "   //to store the element that it is in Param");
                    // Write is used instead of WriteLine so that PrintTypeInIL can append the
                    // parameter's type on the same line as the ldtoken operand; the following
                    // WriteLine ends that line.
                    escribe.Write(cadena + "_PA" + i +
                        "_0046:  ldtoken      ");
                    escribe.PrintTypeInIL(parameterInfo[i].ParameterType,este_assembly);
                    escribe.WriteLine("//parameter type");
                    // ldtoken pushes a RuntimeTypeHandle, and Type.GetTypeFromHandle turns it into
                    // the System.Type object stored in the Param type field.
                    escribe.WriteLine(cadena + "_PA" + i +
                        "_0046_1: call       class [mscorlib]System.Type " +
                        "[mscorlib]System.Type::GetTypeFromHandle" +
                        "(valuetype [mscorlib]System.RuntimeTypeHandle)");
                    escribe.WriteLine(cadena + "_PA" + i +
                        "_004b:  stfld      class [mscorlib]System.Type" +
                        " [Interfaces]Interfaces.Param::'type' " +
                        "//to introduce the top of the stack in the type field");


                    //to store the value of the parameter in the field
                    //val of the class "Param"
                    escribe.WriteLine(cadena + "_PA" + i +
                        "_0050:  ldloc V_" + cadena + "_2//to store the local1 variable for Param");
                    escribe.WriteLine(cadena + "_PA" + i +
                        "_0051:  ldc.i4 " + i + "   //position " + i);
                    escribe.WriteLine(cadena + "_PA" + i +
                        "_0052:  ldelema    [Interfaces]Interfaces.Param" +
                        "   //to store the element that is is in Param");
                    // The argument is addressed by name, after passing through
                    // Formateador.NoKeyWord, rather than by index. The emitted text therefore
                    // relies on the parameter names being the method's declared argument names.
                    escribe.WriteLine(cadena + "_PA" + i +
                        "_0057:  ldarg " + Formateador.NoKeyWord(parameterInfo[i].Name) +
                        "    //to store the parameter/argument (this is 0 if the methos is not static)");

                    // tipoParam starts as the declared type and is replaced by the element type
                    // for ref and out parameters, so the boxing check below sees the value's type
                    // rather than the reference type.
                    Type tipoParam = parameterInfo[i].ParameterType;

                    //Dereferencing of ByRef
                    if(parameterInfo[i].ParameterType.IsByRef){

                        // For a ByRef parameter, ldarg pushes an address. ldobj with the element
                        // type reads the value it points at, so Param.val receives the value
                        // rather than the address.
                        tipoParam = parameterInfo[i].ParameterType.GetElementType();
                        escribe.Write(cadena + "_PA" + i +
                        "_0057a:\t   ldobj      ");
                        escribe.PrintTypeInIL(tipoParam, este_assembly);
                        escribe.WriteLine();
                    }

                    // Boxing is emitted only for types that Varios.escBoxeable accepts, and the
                    // boxing text goes on its own labelled line <cadena>_PA<i>_0057b.
                    if (Varios.escBoxeable(tipoParam)) {
                        escribe.Write(cadena + "_PA" + i +
                        "_0057b:    ");

                        // BoxUnBox is called with mode 0, the mode this class uses whenever a
                        // value is going into an object slot. When it returns false,
                        // BoxPrimitiveEnum is asked to write the boxing instead.
                        if (!escribe.BoxUnBox(0, tipoParam)) {
                            escribe.BoxPrimitiveEnum(tipoParam);
                        }

                        escribe.WriteLine();
                    }
                    // It boxes if it is necessary (primitive enums or user enums)

                    escribe.WriteLine(cadena + "_PA" + i +
                        "_0058:  stfld      object " + "[Interfaces]Interfaces.Param::val");
                }

                // This marker is a plain IL comment and is written only when at least one
                // parameter was processed.
                escribe.WriteLine("//END PARAMETERS LOAD");
            }
        }


        /// <summary>
        /// It uploads the parameter list of <c>methodBase</c> in the stack, this way the aspect
        /// can take it over
        /// </summary>
        /// <param name="methodBase">method whose parameters we are going to introduce in the pila</param>
        /// <param name="este_assembly">assembly</param>
        /// <param name="cadena">A unique id</param>
        public void CargaParametrosObject(MethodBase methodBase, Assembly este_assembly, String cadena)
        {
            //To obtain the parameter list
            ParameterInfo[] parameterInfo = methodBase.GetParameters();

            // Builds an object[] copy of the arguments in V_<cadena>_pila. The reflective Execute
            // calls emitted by InjectMethodExecuteDynamicLlamada load this local, under the same
            // cadena, as their parameter-array argument. For a parameterless method nothing is
            // emitted here, and those callers push null instead.
            if (parameterInfo.Length > 0) {
                escribe.WriteLine("//to unload the stack within the array. " +
                    "Firstly the array must be created");
                // The array length equals the parameter count. For a method (int x, string s) this
                // pushes 2, and newarr creates a two-slot System.Object array.
                escribe.WriteLine(cadena + "_024c_pila:  ldc.i4  " + parameterInfo.Length +
                    "//number of elements in the array");
                escribe.WriteLine(cadena + "_024d_pila:  newarr     [mscorlib]System.Object" 
                    +  "  //to create the array");
                escribe.WriteLine(cadena + "_0252_pila:  stloc V_" + cadena +
                    "_pila//local array to store the stack    ");


                // Parameters are read by name with ldarg rather than from the evaluation stack, so
                // they can be taken in declaration order 0..n-1.
                // InjectMethodCallConstruyeArrayPila, by contrast, must pop them starting from the
                // last one.
                for (int i = 0; i < parameterInfo.Length; i++) {

                    //Name of the Param object
                    escribe.WriteLine("//parametro " + i + " es de tipo " + parameterInfo[i].ParameterType);

                    escribe.WriteLine(cadena + "_PA"
                        + i + "_0057:  ldarg " + Formateador.NoKeyWord(parameterInfo[i].Name) +
                        "    //to store the parameter/argument (this is 0 if the methos is not static)");

                    //Dereferencia en caso de que el parametro sea un ByRef
                    Type tipoParam = parameterInfo[i].ParameterType;
                    // Uses the same ByRef handling as CargaParametros: the address is dereferenced
                    // with ldobj, so the array receives the value.
                    if(parameterInfo[i].ParameterType.IsByRef){

                        tipoParam = parameterInfo[i].ParameterType.GetElementType();
                        escribe.Write(cadena + "_PA" + i +
                        "_0057a:\t   ldobj      ");
                        escribe.PrintTypeInIL(tipoParam, este_assembly);
                        escribe.WriteLine();
                    }


                    //hacemos boxing si es necesario (los enum primitivos, y los enum de usuario)
                    if (Varios.escBoxeable(tipoParam)) {
                        escribe.Write(cadena + "_PA" + i +
                        "_0057b:    ");

                        // Mode 0 is used again, with BoxPrimitiveEnum as the fallback when
                        // BoxUnBox returns false.
                        if (!escribe.BoxUnBox(0, tipoParam)) {
                            escribe.BoxPrimitiveEnum(tipoParam);
                        }
                        escribe.WriteLine();
                    }

                    // stelem.ref expects array, index and value in that order, but the value is
                    // already on the stack. It is therefore parked in V_<cadena>_aux first and
                    // reloaded after the array and index. V_<cadena>_aux is reused for every
                    // parameter.
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_pila2:  stloc V_" + cadena + "_aux" +
                        " //the value on the stack top is stored in an auxiliary variable");
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_pila3:  ldloc    V_" + cadena + "_pila" +
                        "//the array is loaded in the stack");
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_pila4:  ldc.i4  " + i + "   //position " + i);
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_pila5:  ldloc V_" + cadena + "_aux" +
                        " //the auxiliary variable is loaded within the stack");
                    // stelem.ref stores the reference into slot i. For the second parameter of
                    // (int x, string s) the slot is 1 and the value is the string.
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_pila6:  stelem.ref" +
                        "   //the auxiliary variable is stored within the array");
                }
            }
        }




        /// <summary>
        /// This method injects the most important code in the aspect.
        /// If the join point is Execution (at least one of the advices has join point Execution) 
        /// alwayes the methods in the class must have a ReflectiveStaticInformation named "aux". 
        /// If the aspect just affects calls, it is not necessary because the information 
        /// of aux variable is introduced as a parameter of the method that executes the advice "Execute" 
        /// The advice always receives the ReflectiveInformation parameter that is in the position 2 
        /// in the memory stack in a static method, and in the position 3 in a non non-static method.
        /// </summary>
        /// <param name="cadena">A unique id</param>
        /// <param name="methodBase">MethodInfo o ConstructorInfo</param>
        /// <param name="este_assembly">assembly</param>
        /// <param name="time">Before, After or Around</param>
        /// <param name="typeOfAspectized"> aspecto es simple, o reflectivo?</param>
        /// <param name="numberJoinPoint">number of the methos of the advice      </param>       
        public void InjectMethodExecuteDynamicLlamada(String cadena, MethodBase methodBase,
            Assembly este_assembly, Time time, TypeOfAspectized typeOfAspectized, int numberJoinPoint)
        {
            // For after advice on a non-void method, the method's result must be on the stack
            // here. It is boxed and saved in V_<cadena>_retorno so it can be passed to the advice
            // and reloaded at the end. The constructor test comes first and && stops evaluation,
            // so the cast to MethodInfo is only reached for non-constructors.
            if (time.Equals(Time.after) &&
                !(methodBase.IsConstructor | methodBase.Name.Equals(".cctor")) &&
                !((MethodInfo)methodBase).ReturnType.ToString().CompareTo("System.Void").Equals(0))
            {
                    escribe.BoxPrimitiveEnum(((MethodInfo)methodBase).ReturnType);
                    escribe.WriteLine("stloc V_" + cadena + "_retorno");
            }


            // The JoinPoints registry instance is fetched and kept in the local IJP, which the
            // advice lookup inside the loop reads on every iteration.
            escribe.WriteLine(cadena + "_0027:  call class [Register]Register.JoinPoints [Register]Register.JoinPoints::GetJoinPoints()");
            escribe.WriteLine(cadena + "_0027a:  stloc IJP");


            // V_<cadena>_0 must already hold the ArrayList of advices for this join point. Its
            // enumerator is stored in CS$5$0001_<cadena> and drives the loop below.
            escribe.WriteLine(cadena + "_0027b:   ldloc V_" + cadena + "_0");//load the local variable that contains the list od advices


            escribe.WriteLine(cadena + "_0028:    callvirt   instance class [mscorlib]System.Collections.IEnumerator " +
                "[mscorlib]System.Collections.ArrayList::GetEnumerator()");
            escribe.WriteLine(cadena + "_0028b:   stloc    CS$5$0001_" + cadena);


            //The aspect only must get in if NOT(witness=1)
            if (time.Equals(Time.around)) {
                // Only reflective advice (advisedMember or advisedMemberLight) with around time
                // gets the re-entry guard; simple and advisedField aspects always enter the loop.
                if ((typeOfAspectized.Equals(TypeOfAspectized.advisedMemberLight)) ||
                    (typeOfAspectized.Equals(TypeOfAspectized.advisedMember)))
                {

                    // The dictionary is scanned until the first null slot or the first match. The
                    // index i of the matching entry names the static int field __witness<i> on
                    // classOwner. InjectFieldsMethodExecutionAround and the set and reset scans
                    // below find the same i, because they walk the same array in the same order.
                    ReflectiveStaticInformation[] rsi = 
                        AuxStaticInformation.myReflectiveStaticInformation.
                        GetDictReflectiveStaticInformation();
                    bool encontrado = false;

                    for (int i = 0; rsi[i] != null && !encontrado; i++)
                    {
                        if (rsi[i].time.CompareTo(Time.around.ToString()) == 0)
                        {
                            if (rsi[i].joinPoint.CompareTo(JPoint.execution.ToString()) == 0)
                            {
                                if ((rsi[i].typeOfMembers.CompareTo(TypeOfMembers.method.ToString()) == 0) ||
                                    (rsi[i].typeOfMembers.CompareTo(TypeOfMembers.constructor.ToString()) == 0))
                                {
                                    // The match is on the owner class name and on the method name
                                    // as it stands in the signature, between the space and "(".
                                    if (rsi[i].classOwner.CompareTo(methodBase.DeclaringType.Namespace + "." + methodBase.DeclaringType.Name) == 0 &&
                                        rsi[i].signature.Contains(" " + methodBase.Name + "("))
                                    {
                                        // If entry 3 matches a method of class Shop.Cart, this
                                        // writes ldsfld int32 Shop.Cart::__witness3. encontrado
                                        // then ends the scan, so at most one load is emitted.
                                        escribe.WriteLine(cadena + "_0028ba3: ldsfld int32 " + rsi[i].classOwner + "::__witness" + i);
                                        encontrado = true;
                                    }
                                }
                            }
                        }
                    }

                    //Constant for the test
                    escribe.WriteLine(cadena + "_0028ba4:   ldc.i4.1");
                    //Comparision (1==result)
                    escribe.WriteLine(cadena + "_0028ba5:   ceq");
                    // The ceq result (1 when the witness equals 1) is stored and reloaded through
                    // CS$4$0002_<cadena>. brtrue then jumps to <cadena>_FIN, skipping the whole
                    // advice loop and the ret below. The set and reset emitted further down make
                    // the witness 1 only while the advice call is running.
                    escribe.WriteLine(cadena + "_0028ba6:   stloc CS$4$0002_" + cadena);
                    escribe.WriteLine(cadena + "_0028ba7:   ldloc CS$4$0002_" + cadena);
                    escribe.WriteLine(cadena + "_0028ba8:   brtrue " + cadena + "_FIN");
                }
            }
            // As in a compiled foreach, control first jumps to the MoveNext test at
            // <cadena>_0054a. The body at <cadena>_0029b runs only when MoveNext returned true, so
            // an empty advice list executes no advice.
            escribe.WriteLine(cadena + "_0029:   br       " + cadena + "_0054a");


            // Loop body: the current element is cast to PointCut.Advice, which throws
            // InvalidCastException at run time for any other object, and is stored in
            // V_<cadena>_advice for the lookups below.
            escribe.WriteLine(cadena + "_0029b:  ldloc    CS$5$0001_" + cadena);
            escribe.WriteLine(cadena + "_0029c:  callvirt   instance object " +
                "[mscorlib]System.Collections.IEnumerator::get_Current()");
            //Al Current del iterador hay que hacerle un cast para que pueda ser utilizado por el advice
            escribe.WriteLine(cadena + "_0029d:  castclass  [PointCut]PointCut.Advice");
            //the advice is stored in a local var
            escribe.WriteLine(cadena + "_0029e:  stloc V_" + cadena + "_advice");





            escribe.WriteLine(cadena + "_0030:   nop");




            // With remote weaving, each advice is resolved at run time by its assembly name,
            // either locally or through GetAdviceInyectedRemote depending on its
            // TypeOfDynamicInjection. Without remote weaving, the advice is resolved by its
            // integer position through GetAdviceInyected(int32).
            if (wantRemoteWeaved){
                //the kind of dynamic injection decides between the local and the remote advice
                escribe.WriteLine(cadena + "_0030bRL: ldloc V_" + cadena + "_advice");
                escribe.WriteLine(cadena + "_0030cRL: callvirt   instance valuetype [Interfaces]Interfaces.TypeOfDynamicInjection " +
                                "[PointCut]PointCut.Advice::GetTypeDynamicInjection()");
                // The two ceq-against-zero steps compute "not equal to 0". A
                // TypeOfDynamicInjection of 0 gives ceq results 1 then 0, so brtrue falls through
                // to the local path. A value of 1 gives 0 then 1, which jumps to <cadena>_0030aR,
                // the remote path.
                escribe.WriteLine(cadena + "_0030dRL: ldc.i4.0");
                escribe.WriteLine(cadena + "_0030eRL: ceq");
                escribe.WriteLine(cadena + "_0030fRL: ldc.i4.0");
                escribe.WriteLine(cadena + "_00310RL: ceq");
                escribe.WriteLine(cadena + "_00311RL: stloc CS$4$0002_" + cadena);
                escribe.WriteLine(cadena + "_00312RL: ldloc CS$4$0002_" + cadena);
                escribe.WriteLine(cadena + "_00313RL: brtrue " + cadena + "_0030aR");

                escribe.WriteLine(cadena + "_0030aL:  nop");
                // IJP is the receiver and the advice's assembly string is the argument of
                // GetAdviceInyected(string). The branch to <cadena>_0030e skips the remote block,
                // so both paths meet with an AdviceInyected on the stack.
                escribe.WriteLine(cadena + "_0030bL:  ldloc IJP");
                escribe.WriteLine(cadena+"_0030cL:  ldloc V_" + cadena + "_advice");
                escribe.WriteLine(cadena+"_0030dL:  callvirt   instance string [PointCut]PointCut.Advice::GetAssembly()");
                escribe.WriteLine(cadena+"_0030eL:  callvirt   instance class [AdviceInyected]AdviceInyected.AdviceInyected " + 
                                "[Register]Register.IJoinPoint::GetAdviceInyected(string)");
                escribe.WriteLine(cadena+"_0030fL:  br " + cadena + "_0030e");

                escribe.WriteLine(cadena + "_0030aR:  nop");
                // The remote block differs only in calling GetAdviceInyectedRemote, and its branch
                // to <cadena>_0030e lands on the next emitted instruction.
                escribe.WriteLine(cadena + "_0030bR:  ldloc IJP");
                escribe.WriteLine(cadena+"_0030cR:  ldloc V_" + cadena + "_advice");
                escribe.WriteLine(cadena+"_0030dR:  callvirt   instance string [PointCut]PointCut.Advice::GetAssembly()");
                escribe.WriteLine(cadena+"_0030eR:  callvirt   instance class [AdviceInyected]AdviceInyected.AdviceInyected " + 
                                "[Register]Register.IJoinPoint::GetAdviceInyectedRemote(string)");
                escribe.WriteLine(cadena+"_0030fR:  br " + cadena + "_0030e");

            }else{

                //we take the position of the advice
                escribe.WriteLine(cadena + "_0030bL:  ldloc IJP");
                escribe.WriteLine(cadena+"_0030cL:  ldloc V_" + cadena + "_advice");
                // GetPositionAdvIny supplies the int32 index that GetAdviceInyected(int32)
                // resolves to an AdviceInyected.
                escribe.WriteLine(cadena+"_0030dL:  callvirt   instance int32 [PointCut]PointCut.Advice::GetPositionAdvIny()");
                escribe.WriteLine(cadena+"_0030eL:  callvirt   instance class [AdviceInyected]AdviceInyected.AdviceInyected " + 
                                "[Register]Register.IJoinPoint::GetAdviceInyected(int32)");
            }
            //we take the object that implements the interface IExecute
            escribe.WriteLine(cadena + "_0030e:  callvirt instance class [ICaller]Caller.IExecute " +
                "[AdviceInyected]AdviceInyected.AdviceInyected::GetObjectAdvice()");


            //We must create the parameters of the call to the advice
            escribe.WriteLine(cadena + "_0032:   //create parameters of the advice");

            //position of the advice
            escribe.WriteLine(cadena + "_00321c: ldloc V_" + cadena + "_advice");
            // From here on, the IExecute object is the receiver already on the stack, and the
            // Execute arguments are pushed in declaration order. The advice's GetPosition value is
            // the first int32 argument of every Execute overload used below.
            escribe.WriteLine(cadena + "_00321d: callvirt   " + 
                "instance int32 [PointCut]PointCut.Advice::GetPosition()");//parameter


            //This code is introduced only if the Advice is reflective
            if (typeOfAspectized == TypeOfAspectized.advisedMember) {
                //namespace
                if (methodBase.DeclaringType.Namespace != null) {
                    // For advisedMember the member description follows: namespace (a fixed
                    // placeholder literal when the type has none), class name, member name, member
                    // kind, join point and time. These match the string, string, string,
                    // TypeOfMembers, JPoint, Time part of the Execute signature.
                    escribe.WriteLine(cadena + "_00323c:  ldstr      \"" +
                        methodBase.DeclaringType.Namespace.ToString() + "\"//namespace");
                }
                else {
                    escribe.WriteLine(cadena + "_00323d:  ldstr      \"namespace vacio\"//namespace");
                }
                //class
                escribe.WriteLine(cadena + "_00324c:  ldstr      \"" +
                    methodBase.DeclaringType.Name + "\"//class");
                //method/constructor
                escribe.WriteLine(cadena + "_00325c: ldstr      \"" + methodBase.Name +
                    "\"//method/constructor");

                //typeofmembers (2->method, 3->constructor)
                if (methodBase.Name.Equals(".ctor")|methodBase.Name.Equals(".cctor")) {
                    // Constructor means 3 and method means 2 in TypeOfMembers.
                    escribe.WriteLine(cadena + "_00326c:  ldc.i4.3   //interfaces.typeofmembers " +
                        "3-->constructor");
                }
                else {
                    escribe.WriteLine(cadena + "_00326c:  ldc.i4.2   //interfaces.typeofmembers " +
                        "2-->method");
                }

                //jpoint
                escribe.WriteLine(cadena + "_00327c: ldc.i4.1   //interfaces.jpoint 1-->execution");

                //time of the advice
                escribe.WriteLine(cadena + "_00328c: ldc.i4." + (time.Equals(Time.after) ? "1" :
                    ( time.Equals(Time.before) ? "0" : "2")));

            }

            // Both reflective kinds then push the return value, the parameter array and the
            // receiver as the three trailing object arguments. advisedMemberLight first pushes
            // only the member name, giving Execute(int32, string, object, object[], object).
            if (typeOfAspectized == TypeOfAspectized.advisedMemberLight ||
                        typeOfAspectized == TypeOfAspectized.advisedMember) {

                if (typeOfAspectized == TypeOfAspectized.advisedMemberLight) {
                    escribe.WriteLine(cadena + "_00325c: ldstr      \"" + methodBase.Name +
                        "\"//method/constructor");
                }

                //return value
                if (time.Equals(Time.after)){
                    if (!(methodBase.IsConstructor | methodBase.Name.Equals(".cctor"))){
                            if (!((MethodInfo)methodBase).ReturnType.ToString().CompareTo("System.Void").Equals(0)){
                                // Only after advice on a non-void, non-constructor method has a
                                // saved result in V_<cadena>_retorno, stored at the start of this
                                // method. Every other case, around included, passes null as the
                                // return value.
                                escribe.WriteLine(cadena + "_0049_1:\tldloc V_" + cadena + "_retorno" + 
                                    "//to load in the stack the return value that is a object");
                            }else{
                                escribe.WriteLine(cadena + "_0049_1: ldnull //return value");
                        }
                    }else{
                        //if it is a constructor
                        escribe.WriteLine(cadena + "_0049_1: ldnull //return value");
                    }

                }
                else{
                    //BEFORE
                    escribe.WriteLine(cadena + "_0049_1: ldnull //valor de retorno");
                }

                //upload the array of parameters
                if (methodBase.GetParameters().Length > 0) {
                    // V_<cadena>_pila is the object[] that CargaParametrosObject fills under the
                    // same cadena, and it must be emitted earlier in the same method body. For a
                    // parameterless method null is passed instead.
                    escribe.WriteLine("ldloc V_" + cadena + "_pila // local parameters");
                }
                else {
                    escribe.WriteLine(cadena + "_004e:  ldnull     " + 
                        "//interfaces.param[], there are not parameters");

                }

                //this
                if (methodBase.IsStatic) {
                    // A static method has no receiver, so null fills the last object slot;
                    // otherwise argument 0, the current this, is passed.
                    escribe.WriteLine(cadena + "_004e_1:  ldnull//there is not this");
                }
                else {
                    escribe.WriteLine(cadena + "_004e_2:  ldarg.0" + 
                        "//this");
                }
            }


            //here is where the witness variable is activated
            if (time.Equals(Time.around))
            {
                // The guard is set to 1 just before Execute, using the same scan as the check
                // above so that the same __witness<i> field is chosen. While the advice runs,
                // re-entering this snippet sees 1 and branches to <cadena>_FIN.
                if ((typeOfAspectized.Equals(TypeOfAspectized.advisedMemberLight)) ||
                    (typeOfAspectized.Equals(TypeOfAspectized.advisedMember)))
                {
                    ReflectiveStaticInformation[] rsi =
                        AuxStaticInformation.myReflectiveStaticInformation.
                        GetDictReflectiveStaticInformation();
                    bool encontrado = false;
                    for (int i = 0; rsi[i] != null && !encontrado; i++)
                    {
                        if (rsi[i].time.CompareTo(Time.around.ToString()) == 0)
                        {
                            if (rsi[i].joinPoint.CompareTo(JPoint.execution.ToString()) == 0)
                            {
                                if ((rsi[i].typeOfMembers.CompareTo(TypeOfMembers.method.ToString()) == 0) ||
                                    (rsi[i].typeOfMembers.CompareTo(TypeOfMembers.constructor.ToString()) == 0))
                                {
                                    if (rsi[i].classOwner.CompareTo(methodBase.DeclaringType.Namespace + "." + methodBase.DeclaringType.Name) == 0 &&
                                        rsi[i].signature.Contains(" " + methodBase.Name + "("))
                                    {
                                        escribe.WriteLine(cadena + "_004f3:   ldc.i4.1");
                                        escribe.WriteLine(cadena + "_004f4: stsfld int32 " + rsi[i].classOwner + "::__witness" + i);
                                        encontrado = true;
                                    }
                                }
                            }
                        }

                    }
                    //then the adice is executed(later)
                }
             }
            //llamar simple

            if (typeOfAspectized == TypeOfAspectized.simpleAspect) {
                // The Execute overload is chosen by aspect kind and must match the arguments
                // pushed above. simpleAspect passes only the position, advisedField adds a
                // ReflectiveStaticInformation entry, and the reflective kinds take the full lists
                // and return object.
                escribe.WriteLine(cadena + "_004f:  callvirt   instance void " +
                    "[ICaller]Caller.IExecute::Execute(int32)");
            }
            else if (typeOfAspectized == TypeOfAspectized.advisedField) {
                // advisedField reads element numberJoinPoint of the static array
                // __Aux.AuxStaticInformation::aux. With numberJoinPoint 4 this emits ldc.i4 4 and
                // ldelem.ref, passing aux[4] as the second argument.
                escribe.WriteLine(cadena + "_003330: ldsfld      class [Interfaces]" +
                    "Interfaces.ReflectiveStaticInformation[] __Aux.AuxStaticInformation::aux");
                //position of the joinpoint inside the auxiliary array
                escribe.WriteLine(cadena + "_003331:ldc.i4 " + (numberJoinPoint));
                escribe.WriteLine(cadena + "_003332:ldelem.ref");

                escribe.WriteLine(cadena + "_004f:  callvirt   instance void " +
                    "[ICaller]Caller.IExecute::Execute(int32, "+
                            " class [Interfaces]Interfaces.ReflectiveStaticInformation)");



            }
            else if (typeOfAspectized == TypeOfAspectized.advisedMember) {
                escribe.WriteLine(cadena + "_004f:  callvirt   instance object " +
                    "[ICaller]Caller.IExecute::Execute(int32,");
                escribe.WriteLine("                          string,");
                escribe.WriteLine("                          string,");
                escribe.WriteLine("                          string,");
                escribe.WriteLine("                          valuetype [Interfaces]Interfaces.TypeOfMembers,");
                escribe.WriteLine("                          valuetype [Interfaces]Interfaces.JPoint,");
                escribe.WriteLine("                          valuetype [Interfaces]Interfaces.Time,");
                escribe.WriteLine("                          object,");
                escribe.WriteLine("                          object[],");
                escribe.WriteLine("                          object)");
            }
            else if (typeOfAspectized == TypeOfAspectized.advisedMemberLight) {
                escribe.WriteLine(cadena + "_004f:  callvirt   instance object " +
                    "[ICaller]Caller.IExecute::Execute(int32,");
                escribe.WriteLine("                          string,");
                escribe.WriteLine("                          object,");
                escribe.WriteLine("                          object[],");
                escribe.WriteLine("                          object)");
            }

            // The reflective Execute overloads return object. For before and after that value is
            // popped so the stack is balanced on each iteration. For around it is stored in
            // V_<cadena>_retorno, each iteration overwriting the last, so the final advice's
            // result is what the method returns.
            if ((typeOfAspectized == TypeOfAspectized.advisedMember)||
                (typeOfAspectized == TypeOfAspectized.advisedMemberLight)){
                if (!time.Equals(Time.around)){
                    escribe.WriteLine(cadena + "_0054_0:  pop" + 
                        "//this must be always made when the time is before or after");
                }
                else {
                    escribe.WriteLine(cadena + "_0054_0:  stloc V_" + cadena +
                        "_retorno //to store when it is around");
                }
            }
            //here is where the witness variable is deactivated
            if (time.Equals(Time.around)){
                // The guard is reset to 0 after Execute so that later calls of the method go
                // through the advice again. The scan is identical, so it finds the same i.
                if ((typeOfAspectized.Equals(TypeOfAspectized.advisedMemberLight)) ||
                    (typeOfAspectized.Equals(TypeOfAspectized.advisedMember))){
                    ReflectiveStaticInformation[] rsi =
                        AuxStaticInformation.myReflectiveStaticInformation.
                        GetDictReflectiveStaticInformation();
                    bool encontrado = false;
                    for (int i = 0; rsi[i] != null && !encontrado; i++){
                        if (rsi[i].time.CompareTo(Time.around.ToString()) == 0)
                        {
                            if (rsi[i].joinPoint.CompareTo(JPoint.execution.ToString()) == 0)
                            {
                                if ((rsi[i].typeOfMembers.CompareTo(TypeOfMembers.method.ToString()) == 0) ||
                                    (rsi[i].typeOfMembers.CompareTo(TypeOfMembers.constructor.ToString()) == 0))
                                {
                                    if (rsi[i].classOwner.CompareTo(methodBase.DeclaringType.Namespace + "." + methodBase.DeclaringType.Name) == 0 &&
                                        rsi[i].signature.Contains(" " + methodBase.Name + "("))
                                    {
                                        escribe.WriteLine(cadena + "_0054_03:   ldc.i4.0");
                                        escribe.WriteLine(cadena + "_0054_04: stsfld int32 " + rsi[i].classOwner + "::__witness" + i);
                                        encontrado = true;
                                    }
                                }
                            }
                        }

                    }

                }
             }


            escribe.WriteLine(cadena + "_0054:   nop");

            //we move the position of the iterator and if it is not the last return the local parameter (in the structure C# to)
            escribe.WriteLine(cadena + "_0054a:  ldloc    CS$5$0001_" + cadena);
            // MoveNext advances the enumerator, and its bool passes through CS$4$0002_<cadena>
            // before brtrue returns to the body at <cadena>_0029b while advices remain.
            escribe.WriteLine(cadena + "_0054b:  callvirt   instance bool " + 
                "[mscorlib]System.Collections.IEnumerator::MoveNext()");
            escribe.WriteLine(cadena + "_0054c:  stloc    CS$4$0002_" + cadena);
            escribe.WriteLine(cadena + "_0054d:  ldloc    CS$4$0002_" + cadena);
            escribe.WriteLine(cadena + "_0054e:  brtrue   " + cadena + "_0029b");

            // leave jumps to <cadena>_0057b and empties the evaluation stack, which is why the
            // return value is kept in a local and reloaded afterwards.
            escribe.WriteLine(cadena + "_0055:   leave    " + cadena + "_0057b");

            //load the return value
            escribe.WriteLine(cadena + "_0057b:  nop");
            //engade val_retorno
            if (time.Equals(Time.after) | time.Equals(Time.around)) {
                // For after and around on a non-void method, the boxed result in
                // V_<cadena>_retorno is pushed and UnBoxPrimitiveEnum converts it back to the
                // declared return type. Void methods and constructors push nothing.
                if (!(methodBase.IsConstructor | methodBase.Name.Equals(".cctor")) &&
                !((MethodInfo)methodBase).ReturnType.ToString().CompareTo("System.Void").Equals(0)){
                    escribe.WriteLine(cadena + "_0057c:  ldloc V_" + cadena +
                        "_retorno");
                    escribe.UnBoxPrimitiveEnum(((MethodInfo)methodBase).ReturnType);
                }
            }


            //end of the aspect
            if (time.Equals(Time.around))
            {
                // Only around returns here, so the method's own body is not reached on this path.
                // The <cadena>_FIN label that follows is where the witness check jumps, and where
                // before and after simply fall through.
                escribe.WriteLine(cadena + "_0057d:  ret");
            }
            escribe.WriteLine(cadena + "_FIN: ");
        }



        /// <summary>
        /// This method injects the most important code in the aspect.
        /// If the join point is Execution (at least one of the advices has join point Execution) 
        /// alwayes the methods in the class must have a ReflectiveStaticInformation named "aux". 
        /// If the aspect just affects calls, it is not necessary because the information 
        /// of aux variable is introduced as a parameter of the method that executes the 
        /// advice "Execute" 
        /// The advice always receives the ReflectiveInformation parameter that is in the position 2 
        /// in the memory stack in a static method, and in the position 3 in a non non-static method.
        /// </summary>
        /// <param name="cadena">A unique id. </param>
        /// <param name="cadenaVariable">es la variable que guarda la fachada a advice</param>
        /// <param name="methodBase">methodBase</param>
        /// <param name="este_assembly">current assembly</param>
        /// <param name="time">before, after or around</param>
        /// <param name="advice">advice</param>
        /// <param name="typeOfAspectized">is the aspect reflective?.</param>        
        /// <param name="numberJoinPoint">number of the methos of the advice      </param>       
        public void InjectMethodExecuteStaticLlamada(String cadena, String cadenaVariable, 
            MethodBase methodBase, Assembly este_assembly, Time time,
            Advice advice, TypeOfAspectized typeOfAspectized, int numberJoinPoint)
        {

            //The aspect only must get in if NOT(witness=1)
            if (time.Equals(Time.around)) {
                // This is the same re-entry guard as the dynamic form. When the witness is 1,
                // control jumps to <cadenaVariable>_S<numberJoinPoint>_FINAL_WITHOUT_ASPECTS, a
                // label this method does not write, so the caller must emit it. Locals here use
                // cadenaVariable while labels use cadena.
                if ((typeOfAspectized.Equals(TypeOfAspectized.advisedMemberLight)) | 
                    (typeOfAspectized.Equals(TypeOfAspectized.advisedMember))) {
                    ReflectiveStaticInformation[] rsi = 
                        AuxStaticInformation.myReflectiveStaticInformation.GetDictReflectiveStaticInformation();
                    bool encontrado = false;

                    for (int i = 0; rsi[i] != null && !encontrado; i++)
                    {
                        if (rsi[i].time.CompareTo(Time.around.ToString()) == 0)
                        {
                            if (rsi[i].joinPoint.CompareTo(JPoint.execution.ToString()) == 0)
                            {
                                if ((rsi[i].typeOfMembers.CompareTo(TypeOfMembers.method.ToString()) == 0) ||
                                    (rsi[i].typeOfMembers.CompareTo(TypeOfMembers.constructor.ToString()) == 0))
                                {
                                    if (rsi[i].classOwner.CompareTo(methodBase.DeclaringType.Namespace + "." +
                                        methodBase.DeclaringType.Name) == 0 &&
                                        rsi[i].signature.Contains(" " + methodBase.Name + "("))
                                    {
                                        // The field name comes from the scan index, not from
                                        // numberJoinPoint: entry 2 owned by class A.B gives ldsfld
                                        // int32 A.B::__witness2.
                                        escribe.WriteLine(cadena + "_0037a4: ldsfld int32 " +
                                            rsi[i].classOwner + "::__witness" + i);
                                        encontrado = true;
                                    }
                                }
                            }
                        }

                    }

                    escribe.WriteLine(cadena + "_0037a5:   ldc.i4.1");
                    escribe.WriteLine(cadena + "_0037a6:   ceq");
                    escribe.WriteLine(cadena + "_0037a7:   stloc CS$4$0002_" + cadenaVariable);
                    escribe.WriteLine(cadena + "_0037a8:   ldloc CS$4$0002_" + cadenaVariable);
                    escribe.WriteLine(cadena + "_0037a9:   brtrue " +
                        cadenaVariable + "_S" + numberJoinPoint + "_FINAL_WITHOUT_ASPECTS");
                }
            }





            //This code is introduced only if the Advice is reflective
            if (typeOfAspectized == TypeOfAspectized.advisedMember) {
                //namespace
                if (methodBase.DeclaringType.Namespace != null) {
                    // The reflective arguments for a direct call start with the namespace. There
                    // is no IExecute receiver and no position int, because the advice behaviour is
                    // called as a static method.
                    escribe.WriteLine(cadena + "_0037:  ldstr      \"" +
                        methodBase.DeclaringType.Namespace.ToString() + "\"//namespace");
                }
                else {
                    escribe.WriteLine(cadena + "_0037:  ldstr      \"namespace vacio\"//namespace");
                }
                //class
                escribe.WriteLine(cadena + "_003c:  ldstr      \"" +
                    methodBase.DeclaringType.Name + "\"//class");
                //method/constructor
               escribe.WriteLine(cadena + "_0041:  ldstr      \"" + methodBase.Name +
                    "\"//method/constructor");

                //typeofmembers (2->method, 3->constructor)
                if (methodBase.Name.Equals(".ctor")|methodBase.Name.Equals(".cctor")) {
                    escribe.WriteLine(cadena + "_0046:  ldc.i4.3   //interfaces.typeofmembers " +
                        "3-->constructor");
                }
                else {
                    escribe.WriteLine(cadena + "_0046:  ldc.i4.2   //interfaces.typeofmembers " +
                        "2-->method");
                }

                //jpoint
                escribe.WriteLine(cadena + "_0047:  ldc.i4.1   //interfaces.jpoint 1-->execution");

                //time of the advice
                escribe.WriteLine(cadena + "_0048:  ldc.i4." + (time.Equals(Time.after) ? "1" :
                    (time.Equals(Time.before) ? "0" : "2")));

            }

            if (typeOfAspectized == TypeOfAspectized.advisedMemberLight ||
                typeOfAspectized == TypeOfAspectized.advisedMember)
            {

                if (typeOfAspectized == TypeOfAspectized.advisedMemberLight) {
                    escribe.WriteLine(cadena + "_0041:  ldstr      \"" + methodBase.Name +
                        "\"//method/constructor");
                }

                //return value
                if (time.Equals(Time.after) | time.Equals(Time.around)) {
                    // Unlike the dynamic form, around also loads the saved result. After and
                    // around on a non-void method push V_<cadenaVariable>_retorno, which the
                    // caller must have filled; before, void methods and constructors pass null.
                    if (!(methodBase.IsConstructor | methodBase.Name.Equals(".cctor"))) {
                            if (!((MethodInfo)methodBase).ReturnType.ToString().CompareTo("System.Void").Equals(0)){
                            escribe.WriteLine(cadena + "_0049_1:\tldloc V_" + cadenaVariable + "_retorno" +
                                "//to load in the stack the return value that is a object");
                            }
                        else {
                            escribe.WriteLine(cadena + "_0049_1: ldnull //return value");
                        }
                    
                    }
                    else {
                        //if it is a constructor
                        escribe.WriteLine(cadena + "_0049_1: ldnull //return value");
                    }
                }
                else {
                    //BEFORE
                    escribe.WriteLine(cadena + "_0049_1: ldnull //return value");
                }

                //upload the array of parameters
                if (methodBase.GetParameters().Length > 0) {
                    // The parameter array is read from V_<cadenaVariable>_pila, and parameterless
                    // methods pass null instead.
                    escribe.WriteLine(cadena + "_004e:  ldloc V_" + cadenaVariable + "_pila // local parameters");
                }
                else {
                    escribe.WriteLine(cadena + "_004e:  ldnull     " + 
                        "//interfaces.param[], there are not parameters");

                }

                //this
                if (methodBase.IsStatic) {
                    escribe.WriteLine(cadena + "_004e_1:  ldnull//there is not this");
                }
                else {
                    escribe.WriteLine(cadena + "_004e_2:  ldarg.0" + 
                        "//this");
                }
            }



            //here is where the witness variable is activated
            if (time.Equals(Time.around))
            {
                // The guard is set to 1 right before the direct call and reset to 0 right after
                // it, so it brackets only the advice invocation.
                if ((typeOfAspectized.Equals(TypeOfAspectized.advisedMemberLight)) ||
                    (typeOfAspectized.Equals(TypeOfAspectized.advisedMember)))
                {
                    ReflectiveStaticInformation[] rsi = AuxStaticInformation.myReflectiveStaticInformation.
                        GetDictReflectiveStaticInformation();
                    bool encontrado = false;
                    for (int i = 0; rsi[i] != null && !encontrado; i++)
                    {
                        if (rsi[i].time.CompareTo(Time.around.ToString()) == 0)
                        {
                            if (rsi[i].joinPoint.CompareTo(JPoint.execution.ToString()) == 0)
                            {
                                if ((rsi[i].typeOfMembers.CompareTo(TypeOfMembers.method.ToString()) == 0) ||
                                    (rsi[i].typeOfMembers.CompareTo(TypeOfMembers.constructor.ToString()) == 0))
                                {
                                    if (rsi[i].classOwner.CompareTo(methodBase.DeclaringType.Namespace + "." + methodBase.DeclaringType.Name) == 0 &&
                                        rsi[i].signature.Contains(" " + methodBase.Name + "("))
                                    {
                                        escribe.WriteLine(cadena + "_004f3: ldc.i4.1");
                                        escribe.WriteLine(cadena + "_004f4: stsfld int32 " + rsi[i].classOwner + "::__witness" + i);
                                        encontrado = true;
                                    }
                                }
                            }
                        }

                    }
                }
            }


            if (typeOfAspectized == TypeOfAspectized.simpleAspect) {
                // The call target is built as [.module <assembly>]<type>::<behaviour>, a static
                // method reference with its return type and parameter list written out. For
                // simpleAspect it is void with no arguments, so nothing was pushed before it.
                escribe.WriteLine(cadena + "_004f:  call  void [.module " + advice.GetAssembly() + "]" +
                    "" + advice.GetTypeAdvice() + "::" + advice.GetBehaviour() +
                    "()");
            }
            else if (typeOfAspectized == TypeOfAspectized.advisedField) {
                // advisedField passes aux[numberJoinPoint] as the single
                // ReflectiveStaticInformation argument.
                escribe.WriteLine(cadena + "_004f5: ldsfld      class [Interfaces]" +
                    "Interfaces.ReflectiveStaticInformation[] __Aux.AuxStaticInformation::aux");
                //the position of the joinpoint in the auxiliary array
                escribe.WriteLine(cadena + "_004f6: ldc.i4 " + (numberJoinPoint));
                escribe.WriteLine(cadena + "_004f7: ldelem.ref");
                escribe.WriteLine(cadena + "_004f:  call  void [.module " + advice.GetAssembly() + "]" +
                    "" + advice.GetTypeAdvice() + "::" + advice.GetBehaviour() +
                    "(");
                escribe.WriteLine("                            class [Interfaces]Interfaces.ReflectiveStaticInformation");
                escribe.WriteLine("                                         )");
            }
            else if (typeOfAspectized == TypeOfAspectized.advisedMember) {
                // The advisedMember target returns object and takes the nine values pushed above
                // in the same order. This signature text must match the advice method's
                // declaration.
                escribe.WriteLine(cadena + "_004f:  call      object [.module " + advice.GetAssembly() + "]" +
                    "" + advice.GetTypeAdvice() + "::" + advice.GetBehaviour() +
                    "(string,");
                escribe.WriteLine("                                         string,");
                escribe.WriteLine("                                         string,");
                escribe.WriteLine("                                         valuetype [Interfaces]Interfaces.TypeOfMembers,");
                escribe.WriteLine("                                         valuetype [Interfaces]Interfaces.JPoint,");
                escribe.WriteLine("                                         valuetype [Interfaces]Interfaces.Time,");
                escribe.WriteLine("                                         object,");
                escribe.WriteLine("                                         object[],");
                escribe.WriteLine("                                         object)");
            }
            else if (typeOfAspectized == TypeOfAspectized.advisedMemberLight) {
                escribe.WriteLine(cadena + "_004f:  call      object [.module " + advice.GetAssembly() + "]" +
                    "" + advice.GetTypeAdvice() + "::" + advice.GetBehaviour() +
                    "(");
                escribe.WriteLine("                                         string,");
                escribe.WriteLine("                                         object,");
                escribe.WriteLine("                                         object[],");
                escribe.WriteLine("                                         object)");
            }

            //If the advice is reflective
            if (typeOfAspectized == TypeOfAspectized.advisedMemberLight || typeOfAspectized == TypeOfAspectized.advisedMember) {
                // Around keeps the advice's object result in V_<cadenaVariable>_retorno, while
                // before and after discard it with pop.
                if (time.Equals(Time.around))
                {
                    escribe.WriteLine(cadena + "_0054_0:  stloc V_" + cadenaVariable +
                    "_retorno  //around");
                }
                else {
                    escribe.WriteLine(cadena + "_0054_0:  pop" + 
                        "//this must be always made when the time is before or after");
                }
            }


            //here is where the witness variable is deactivated
            if (time.Equals(Time.around))
            {
                if ((typeOfAspectized.Equals(TypeOfAspectized.advisedMemberLight)) ||
                    (typeOfAspectized.Equals(TypeOfAspectized.advisedMember)))
                {
                    ReflectiveStaticInformation[] rsi =
                        AuxStaticInformation.myReflectiveStaticInformation.
                        GetDictReflectiveStaticInformation();
                    bool encontrado = false;
                    for (int i = 0; rsi[i] != null && !encontrado; i++)
                    {
                        if (rsi[i].time.CompareTo(Time.around.ToString()) == 0)
                        {
                            if (rsi[i].joinPoint.CompareTo(JPoint.execution.ToString()) == 0)
                            {
                                if ((rsi[i].typeOfMembers.CompareTo(TypeOfMembers.method.ToString()) == 0) ||
                                    (rsi[i].typeOfMembers.CompareTo(TypeOfMembers.constructor.ToString()) == 0))
                                {
                                    if (rsi[i].classOwner.CompareTo(methodBase.DeclaringType.Namespace + "." + methodBase.DeclaringType.Name) == 0 &&
                                        rsi[i].signature.Contains(" " + methodBase.Name + "("))
                                    {
                                        escribe.WriteLine(cadena + "_0054_0a2: ldc.i4.0");
                                        escribe.WriteLine(cadena + "_0054_0a3: stsfld int32 " + rsi[i].classOwner + "::__witness" + i);
                                        encontrado = true;
                                    }
                                }
                            }
                        }

                    }
                }
            }


        // <cadena>_L_FINAL marks the end of the snippet and is written for every aspect kind and
        // time.
        escribe.WriteLine(cadena + "_L_FINAL: ");
        }




        /// <summary>
        /// This method injects the code in the aspect for the case that it affects to the call 
        /// and it is not in a synchronous way.
        /// </summary>
        /// <param name="cadena">A unique id. </param>
        /// <param name="cadena_anterior">pex: IL_007c_0 if it is 2 times so IL_007c_1. 
        /// Puede ser "null" para el caso de que es el first</param> 
        /// <param name="methodBase">methodBase</param>
        /// <param name="este_assembly">current assembly</param>
        /// <param name="time">before, after or around </param>
        /// <param name="advice">Advice</param>
        /// <param name="typeOfAspectized">is the aspect reflective?.</param> 
        /// <param name="numberJoinPoint">number of the methos of the advice      </param>       
        public void InjectMethodCallStaticLlamada(String cadena, String cadena_anterior, MethodBase methodBase,
                Assembly este_assembly, Time time, Advice advice, TypeOfAspectized typeOfAspectized, int numberJoinPoint)
        {
            // For a call join point the advice is invoked directly as a static method.
            // simpleAspect and advisedField need no description of the member, so they take the
            // short path. The reflective kinds build their arguments from the member and from
            // locals named after cadena_anterior.
            if (typeOfAspectized == TypeOfAspectized.simpleAspect || 
                typeOfAspectized == TypeOfAspectized.advisedField) {

                if (typeOfAspectized == TypeOfAspectized.simpleAspect) {
                    escribe.WriteLine(cadena + "_0018:  call  void [.module " + advice.GetAssembly() + "]" + 
                        advice.GetTypeAdvice() + "::" + advice.GetBehaviour() +
                        "()");
                }
                else if (typeOfAspectized == TypeOfAspectized.advisedField) {
                    escribe.WriteLine(cadena + "_0018a: ldsfld      class [Interfaces]" +
                        "Interfaces.ReflectiveStaticInformation[] __Aux.AuxStaticInformation::aux");
                    //position of the joinpoint in the auxiliary array
                    escribe.WriteLine(cadena + "_0018b: ldc.i4 " + ( numberJoinPoint ));
                    escribe.WriteLine(cadena + "_0018c: ldelem.ref");
                    escribe.WriteLine(cadena + "_0018d: call  void [.module " + advice.GetAssembly() + "]" + 
                        advice.GetTypeAdvice() + "::" + advice.GetBehaviour() +
                        "(");
                    escribe.WriteLine("                            class [Interfaces]Interfaces.ReflectiveStaticInformation");
                    escribe.WriteLine("                                         )");
                }
            }
            else if (typeOfAspectized == TypeOfAspectized.advisedMemberLight || 
                    typeOfAspectized == TypeOfAspectized.advisedMember) {
                //This code is introduced only if the Advice is reflective
                if (typeOfAspectized == TypeOfAspectized.advisedMember) {
                    //namespace
                    if (methodBase.DeclaringType.Namespace != null) {
                        // This is the same member description as the execution forms, except that
                        // the join point is pushed as 0 (call) rather than 1.
                        escribe.WriteLine(cadena + "_008:  ldstr      \"" +
                            methodBase.DeclaringType.Namespace.ToString() + "\"//namespace");
                    }
                    else {
                        escribe.WriteLine(cadena + "_008:  ldstr      \"namespace vacio\"//namespace");
                    }
                    //class
                    escribe.WriteLine(cadena + "_009:  ldstr      \"" +
                        methodBase.DeclaringType.Name + "\"//class");
                    //method/constructor
                    escribe.WriteLine(cadena + "_010:  ldstr      \"" + methodBase.Name +
                        "\"//method/constructor");

                    //typeofmembers (2->method, 3->constructor)
                    if (methodBase.Name.Equals(".ctor") | methodBase.Name.Equals(".cctor")) {
                        escribe.WriteLine(cadena + "_011:  ldc.i4.3   //interfaces.typeofmembers " +
                            "3-->constructor");
                    }
                    else {
                        escribe.WriteLine(cadena + "_011:  ldc.i4.2   //interfaces.typeofmembers " +
                            "2-->method");
                    }

                    //jpoint
                    escribe.WriteLine(cadena + "_012:  ldc.i4.0   //interfaces.jpoint 0-->call");

                    //time of the advice
                    switch (time) {
                        // Time maps to 1 for after, 0 for before and 2 for around; a Time outside
                        // these three writes no instruction here.
                        case Time.after:
                            escribe.WriteLine(cadena + "_013:  ldc.i4.1   //interfaces.time 1->after");
                            break;
                        case Time.before:
                            escribe.WriteLine(cadena + "_013:  ldc.i4.0   //interfaces.time 0->before");
                            break;
                        case Time.around:
                            escribe.WriteLine(cadena + "_013:  ldc.i4.2   //interfaces.time 2->around");
                            break;

                    }

                }

                if (typeOfAspectized == TypeOfAspectized.advisedMemberLight) {
                    escribe.WriteLine(cadena + "_010:  ldstr      \"" + methodBase.Name +
                        "\"//method/constructor");
                }


                //return value
                if (!(methodBase.IsConstructor | methodBase.Name.Equals(".cctor"))) {
                        // A non-constructor passes V_<cadena_anterior>_retorno whenever the method
                        // returns a value, whatever the time. A constructor passes that local only
                        // for around, and null otherwise.
                        if (!((MethodInfo)methodBase).ReturnType.ToString().CompareTo("System.Void").Equals(0)){
                        escribe.WriteLine(cadena + "_015: ldloc V_" + cadena_anterior + "_retorno" + 
                            " //return value");
                    }
                    else {
                        escribe.WriteLine(cadena + "_015: ldnull //return value");
                    }

                }else if (time.Equals(Time.around))   {

                        escribe.WriteLine(cadena + "_015: ldloc V_" + cadena_anterior + "_retorno"+ 
                            " //return value");
                }
                else {
                    escribe.WriteLine(cadena + "_015: ldnull //return value");
                }

                //upload the array of parameters. 
                escribe.WriteLine(cadena + "_016: ldloc V_" + cadena_anterior + "_pila" 
                    + " // local parameters (if there are not parameters, it will be to null)");


                //this
                if (methodBase.IsStatic) {
                    // For an instance method the receiver comes from V_<cadena_anterior>_this, the
                    // local InjectMethodCallObtenThis fills when called with that id, not from
                    // ldarg.0.
                    escribe.WriteLine(cadena + "_017:  ldnull//if the method is static");
                }
                else {
                    escribe.WriteLine(cadena + "_017:  ldloc V_" + cadena_anterior + "_this" +
                        " //this");
                }


                // Unlike the field join-point forms, both reflective call targets return object.
                if (typeOfAspectized == TypeOfAspectized.advisedMember) {
                    escribe.WriteLine(cadena + "_018:   call     object [.module " + advice.GetAssembly() + "]" + 
                        advice.GetTypeAdvice() + "::" + advice.GetBehaviour() +
                        "(string,");
                    escribe.WriteLine("                          string,");
                    escribe.WriteLine("                          string,");
                    escribe.WriteLine("                          valuetype [Interfaces]Interfaces.TypeOfMembers,");
                    escribe.WriteLine("                          valuetype [Interfaces]Interfaces.JPoint,");
                    escribe.WriteLine("                          valuetype [Interfaces]Interfaces.Time,");
                    escribe.WriteLine("                          object,");
                    escribe.WriteLine("                          object[],");
                    escribe.WriteLine("                          object)");
                }
                else if (typeOfAspectized == TypeOfAspectized.advisedMemberLight) {
                    escribe.WriteLine(cadena + "_018:   call     object [.module " + advice.GetAssembly() + "]" + 
                        advice.GetTypeAdvice() + "::" + advice.GetBehaviour() +
                        "(");
                    escribe.WriteLine("                          string,");
                    escribe.WriteLine("                          object,");
                    escribe.WriteLine("                          object[],");
                    escribe.WriteLine("                          object)");
                }


                //it is diferent if the time is around because the return value is left on the top of the stack
                if (!time.Equals(Time.around))
                {
                    escribe.WriteLine(cadena + "_019:  pop" + 
                        "//when the time is before and after");
                }
            }
        }






        /// <summary>
        /// To inject the code in the aspect for the case of affecting to access to a field
        /// </summary>
        /// <param name="cadena">A unique id.</param>
        /// <param name="methodBase">methodBase</param>
        /// <param name="fieldInfo">FieldInfo</param>
        /// <param name="este_assembly"></param>
        /// <param name="time">before, after or around</param>
        /// <param name="joinPoint">reference or set</param>        
        /// <param name="advice">Advice</param> 
        /// <param name="typeOfAspectized">is the aspect reflective?.</param>     
        /// <param name="numberJoinPoint">number of the methos of the advice      </param>       
        public void InjectFieldAccessRStaticLlamada(String cadena, MethodBase methodBase, FieldInfo fieldInfo,
            Assembly este_assembly, Time time, JPoint joinPoint, Advice advice, TypeOfAspectized typeOfAspectized, int numberJoinPoint)
        {
        // Field read join point: simple and advisedField aspects call the advice directly with
        // zero or one argument. The reflective kinds also push the field's current value and a
        // receiver.
        if (typeOfAspectized == TypeOfAspectized.simpleAspect || 
            typeOfAspectized == TypeOfAspectized.advisedField) {
                if (typeOfAspectized == TypeOfAspectized.simpleAspect) {
                    escribe.WriteLine(cadena + "_0059:  call  void [.module " + advice.GetAssembly()
                        + "]" + advice.GetTypeAdvice() + "::" + advice.GetBehaviour() + "()");
                }
                else if (typeOfAspectized == TypeOfAspectized.advisedField) {
                    escribe.WriteLine(cadena + "_0059a: ldsfld      class " + 
                        "[Interfaces]Interfaces.ReflectiveStaticInformation[] __Aux.AuxStaticInformation::aux");
                    //position of the joinpoint inside the auxiliary array
                    escribe.WriteLine(cadena + "_0059b: ldc.i4 " + ( numberJoinPoint ));
                    escribe.WriteLine(cadena + "_0059c: ldelem.ref");

                    escribe.WriteLine(cadena + "_0059d: call  void [.module " + advice.GetAssembly()
                        + "]" + advice.GetTypeAdvice() + "::" + advice.GetBehaviour() +
                        "(");
                    escribe.WriteLine("                            class [Interfaces]Interfaces.ReflectiveStaticInformation");
                    escribe.WriteLine("                                         )");
                }
            }
            else if (typeOfAspectized == TypeOfAspectized.advisedMemberLight ||
                    typeOfAspectized == TypeOfAspectized.advisedMember) {
                //This code is introduced only if the Advice is reflective
                if (typeOfAspectized == TypeOfAspectized.advisedMember) {
                    //namespace
                    if (methodBase.DeclaringType.Namespace != null) {
                        // The namespace and class name come from the method containing the access,
                        // while the member string is the field's name. Member kind is the constant
                        // 1 for field, and the join point is 2 for reference or 3 for set.
                        escribe.WriteLine(cadena + "_003d:  ldstr      \"" +
                            methodBase.DeclaringType.Namespace.ToString() +
                            "\"//namespace where the methodBase is ");
                    }
                    else {
                        escribe.WriteLine(cadena + "_003d:  ldstr      \"namespace vacio\"//namespace where the metodBase is");
                    }
                    //class
                    escribe.WriteLine(cadena + "_0042:  ldstr      \"" +
                        methodBase.DeclaringType.Name + "\"//class where the methodBase is");
                    //member
                    escribe.WriteLine(cadena + "_0047:  ldstr      \"" + fieldInfo.Name +
                        "\" //member");

                    //field/method/constructor
                    escribe.WriteLine(cadena + "_004c:  ldc.i4.1//field");

                    //jpoint
                    if (joinPoint == JPoint.reference) {
                        escribe.WriteLine(cadena + "_004d:  ldc.i4.2 //reference");
                    }
                    else {
                        escribe.WriteLine(cadena + "_004d:  ldc.i4.3 //set");
                    }

                    //time of the advice
                    if (time == Time.before) {
                        escribe.WriteLine(cadena + "_004e:  ldc.i4.0 //before");
                    }
                    else {
                        // After is reported as 1 and around as 2, as on the write path.
                        escribe.WriteLine(cadena + "_004e:  ldc.i4." + (time == Time.after ? "1 //after" : "2 //around"));
                    }

                }


                //lo que esta almacenado ahora en la pila
                if (fieldInfo.IsStatic) {
                    // The field's current value is loaded straight from the field: ldsfld for a
                    // static field, or ldarg.0 followed by ldfld for an instance field, taking the
                    // object from argument 0 of the current method.
                    escribe.Write(cadena + "_004f:  ldsfld     ");
                }
                else {
                    escribe.Write(cadena + "_004f:  ldarg.0 \n ldfld     ");
                }

                // The operand is written as <field type> <declaring type>::<name>, the form ldfld
                // and ldsfld expect, with both types printed by PrintTypeInIL relative to
                // este_assembly.
                escribe.PrintTypeInIL(fieldInfo.FieldType, este_assembly);
                escribe.Write("  ");
                escribe.PrintTypeInIL(fieldInfo.DeclaringType, este_assembly); 
                escribe.Write("::");
                escribe.WriteLine(Formateador.NoKeyWord(fieldInfo.Name));


                // A value-type field is boxed so it can be passed as object. A type from another
                // assembly is prefixed with [assembly name], and '+' is replaced by '/', the
                // nested-type separator in IL text. For example, Outer+Inner from assembly Lib
                // becomes box [Lib]Outer/Inner.
                if (fieldInfo.FieldType.IsValueType) {
                    escribe.Write(cadena + "_0054:  box    ");

                    //we introduce the name of the assembly of the field type to have access to it
                    if (!(este_assembly.Equals(fieldInfo.FieldType.Assembly))) {
                        escribe.Write("[" + fieldInfo.FieldType.Assembly.GetName().Name + "]");
                    }

                    //It must always be introduced in field that is a valueTypea

                    escribe.WriteLine(fieldInfo.FieldType.ToString().Replace("+", "/"));

                }


                //this
                if (methodBase.IsStatic) {
                        // The receiver argument is null when the accessing method is static and
                        // its this otherwise; this depends on the method, not on whether the field
                        // is static.
                        escribe.WriteLine(cadena + "_:  ldnull//there is not this");
                }
                else {
                    escribe.WriteLine(cadena + "_:  ldarg.0//this");
                }

                // The reflective field advices return void, so there is nothing to pop.
                // advisedMember takes the six description values plus the field value and the
                // receiver, while advisedMemberLight takes only those last two.
                if (typeOfAspectized == TypeOfAspectized.advisedMember) {
                    escribe.WriteLine(cadena + "_0059:  call  void [.module " + advice.GetAssembly()
                        + "]" + advice.GetTypeAdvice() + "::" + advice.GetBehaviour() +
                        "(string,");
                    escribe.WriteLine("                                      string,");
                    escribe.WriteLine("                                      string,");
                    escribe.WriteLine("                                      valuetype [Interfaces]Interfaces.TypeOfMembers,");
                    escribe.WriteLine("                                      valuetype [Interfaces]Interfaces.JPoint,");
                    escribe.WriteLine("                                      valuetype [Interfaces]Interfaces.Time,");
                    escribe.WriteLine("                                      object,");
                    escribe.WriteLine("                                      object)");
                }
                else if (typeOfAspectized == TypeOfAspectized.advisedMemberLight) {
                    escribe.WriteLine(cadena + "_0059:  call  void [.module " + advice.GetAssembly()
                        + "]" + advice.GetTypeAdvice() + "::" + advice.GetBehaviour() +
                        "(");
                    escribe.WriteLine("                                      object,");
                    escribe.WriteLine("                                      object)");
                
                }


            }


            // <cadena>_END closes the snippet for every aspect kind.
            escribe.WriteLine(cadena + "_END: nop");
        }




        /// <summary>
        /// To inject the aspect corresponding to a reference in a field
        /// </summary>
        /// <param name="cadena">A unique id.</param>
        /// <param name="cadena_anterior">pex: IL_007c_0 si es el segundo sera IL_007c_1. 
        /// Puede ser "null" para el caso de que es el primero</param> 
        /// <param name="methodBase">methodBase</param>
        /// <param name="fieldInfo">FieldInfo</param>
        /// <param name="este_assembly"></param>
        /// <param name="time">before, after or around</param>
        /// <param name="joinPoint">reference or set</param>        
        /// <param name="advice">Advice</param>
        /// <param name="typeOfAspectized">is the aspect reflective?.</param>   
        /// <param name="numberJoinPoint">number of the methos of the advice     </param>        
        public void InjectFieldAccessWStaticLlamada(String cadena, String cadena_anterior, MethodBase methodBase, FieldInfo fieldInfo,
            Assembly este_assembly, Time time, JPoint joinPoint, Advice advice, TypeOfAspectized typeOfAspectized, int numberJoinPoint)
        {

            // Field write join point: it mirrors the read form, except that the value comes from a
            // local rather than the field, and the reflective advice returns object.
            if (typeOfAspectized == TypeOfAspectized.simpleAspect || typeOfAspectized == TypeOfAspectized.advisedField){

                if (typeOfAspectized == TypeOfAspectized.simpleAspect) {
                    escribe.WriteLine(cadena + "_0059:  call  void [.module " + advice.GetAssembly() +
                        "]" + advice.GetTypeAdvice() + "::" + advice.GetBehaviour() +
                        "()");
                }
                else if (typeOfAspectized == TypeOfAspectized.advisedField) {
                    escribe.WriteLine(cadena + "_0059a: ldsfld      class " + 
                        "[Interfaces]Interfaces.ReflectiveStaticInformation[] __Aux.AuxStaticInformation::aux");
                    //position del joinpoint inside of the auxiliary array
                    escribe.WriteLine(cadena + "_0059b: ldc.i4 " + ( numberJoinPoint ));
                    escribe.WriteLine(cadena + "_0059c: ldelem.ref");
                    escribe.WriteLine(cadena + "_0059d: call  void [.module " + advice.GetAssembly() +
                        "]" + advice.GetTypeAdvice() + "::" + advice.GetBehaviour() +
                        "(");
                    escribe.WriteLine("                            class [Interfaces]Interfaces.ReflectiveStaticInformation");
                    escribe.WriteLine("                                         )");
                }
            }
            else if (typeOfAspectized == TypeOfAspectized.advisedMemberLight ||
                    typeOfAspectized == TypeOfAspectized.advisedMember) {
                //This code is introduced only if the Advice is reflective
                if (typeOfAspectized == TypeOfAspectized.advisedMember) {
                    //namespace
                    if (methodBase.DeclaringType.Namespace != null) {
                        escribe.WriteLine(cadena + "_003d:  ldstr      \"" +
                            methodBase.DeclaringType.Namespace.ToString() +
                            "\"//namespace where the methodBase is");
                    }
                    else {
                        escribe.WriteLine(cadena + "_003d:  ldstr      \"namespace vacio\"//namespace where the methodBase is");
                    }
                    //class
                    escribe.WriteLine(cadena + "_0042:  ldstr      \"" +
                        methodBase.DeclaringType.Name + "\"//class where the methodBase is");
                    //member
                    escribe.WriteLine(cadena + "_0047:  ldstr      \"" + fieldInfo.Name +
                        "\" //member");

                    //field/method/constructor
                    escribe.WriteLine(cadena + "_004c:  ldc.i4.1//field");

                    //jpoint
                    if (joinPoint == JPoint.reference) {
                        escribe.WriteLine(cadena + "_004d:  ldc.i4.2 //reference");
                    }
                    else {
                        escribe.WriteLine(cadena + "_004d:  ldc.i4.3 //set");
                    }

                    //time of the advice
                    if (time == Time.after) {
                        escribe.WriteLine(cadena + "_004e:  ldc.i4.1 //after");
                    }
                    else if (time == Time.before) {
                        escribe.WriteLine(cadena + "_004e:  ldc.i4.0 //before");
                    }
                    else {
                        escribe.WriteLine(cadena + "_004e:  ldc.i4.2 //around");
                    }
                }

                // The value being written is expected in V_<cadena_anterior>_aux, stored there
                // before this snippet; the field itself is not read.
                escribe.WriteLine(cadena + "_004f:" +
                        "\tldloc V_" + cadena_anterior + "_aux" +
                        " //ya teniamos aqui el valor del campo");
                //this
                if (methodBase.IsStatic) {
                    escribe.WriteLine(cadena + "_:  ldnull//there is not this");
                }
                else {
                    escribe.WriteLine(cadena + "_:  ldarg.0//this");
                }


                if (typeOfAspectized == TypeOfAspectized.advisedMember) {
                    escribe.WriteLine(cadena + "_0059:  call object [.module " + advice.GetAssembly() +
                        "]" + advice.GetTypeAdvice() + "::" + advice.GetBehaviour() +
                        "(string,");
                    escribe.WriteLine("                                      string,");
                    escribe.WriteLine("                                      string,");
                    escribe.WriteLine("                                      valuetype [Interfaces]Interfaces.TypeOfMembers,");
                    escribe.WriteLine("                                      valuetype [Interfaces]Interfaces.JPoint,");
                    escribe.WriteLine("                                      valuetype [Interfaces]Interfaces.Time,");
                    escribe.WriteLine("                                      object,");
                    escribe.WriteLine("                                      object)");

                }
                else if (typeOfAspectized == TypeOfAspectized.advisedMemberLight) {
                    escribe.WriteLine(cadena + "_0059:  call object [.module " + advice.GetAssembly() + "]" + 
                        advice.GetTypeAdvice() + "::" + advice.GetBehaviour() +
                        "(");
                    escribe.WriteLine("                                      object,");
                    escribe.WriteLine("                                      object)");
                
                }
                // The object returned by the reflective advice is stored back into
                // V_<cadena_anterior>_aux, replacing the value taken from it above, so code that
                // reads that local afterwards gets the advice's result.
                escribe.WriteLine(" stloc V_" + cadena_anterior + "_aux" + " //to store the result within an " + 
                    "auxiliary variable");
            }


            escribe.WriteLine(cadena + "_END: nop");
        }






        /// <summary>
        /// Method that injects the code to the Main in order to launch various threads that state in an
        /// infinite way revising the trace of register
        /// </summary>
        public void InjectDaemonRegisterCode()
        {
            // Writes the start of Main's body: local declarations, the hand-over of static
            // information and a watcher thread, plus registration with a remote server when remote
            // weaving is on. InjectFinishDaemonCode later reads the locals __objectWatcher and
            // __oThread declared here, so both snippets must go into the same body, with this one
            // first.
            if (wantRemoteWeaved){
                //For remoting
                escribe.WriteLine(".locals init (class [System.Runtime.Remoting]System.Runtime.Remoting.Channels." +
                    "BinaryServerFormatterSinkProvider serverProv,");
                escribe.WriteLine("              class [System.Runtime.Remoting]System.Runtime.Remoting.Channels." +
                    "BinaryClientFormatterSinkProvider clientProv,");
                escribe.WriteLine("              class [Register]Register.IServer server,");
                escribe.WriteLine("              class [mscorlib]System.Collections.IDictionary props,");
                escribe.WriteLine("              class [System.Runtime.Remoting]System.Runtime.Remoting.Channels.Tcp." +
                    "TcpChannel chan)");
            }

            //For the IJoinPoint, Daemon and thead
            escribe.WriteLine(".locals init ( class [Register]Register.IJoinPoint IJP,");
            escribe.WriteLine("               class [Daemon]Daemon.Watcher __objectWatcher,");
            escribe.WriteLine("               class [mscorlib]System.Threading.ThreadStart __job,");
            escribe.WriteLine("               class [mscorlib]System.Threading.Thread __oThread)");

            escribe.WriteLine("DAEMON_IL_0000:  nop");

            //To pass the static information collected by ANTLR tasks 
            escribe.WriteLine("DAEMON_IL_0001:  ldsfld class [Interfaces]Interfaces.ReflectiveStaticInformation[]" + 
                " __Aux.AuxStaticInformation::aux");

            // The static aux array of ReflectiveStaticInformation is passed to
            // JoinPoints.PutStaticInformation before the watcher is created.
            escribe.WriteLine("DAEMON_IL_0002:  call       void [Register]Register.JoinPoints::" + 
                "PutStaticInformation(class [Interfaces]Interfaces.ReflectiveStaticInformation[])");

            //assign the references
            escribe.WriteLine("DAEMON_IL_0003:  call class [Register]Register.JoinPoints [Register]Register." +
                "JoinPoints::GetJoinPoints()");
            escribe.WriteLine("DAEMON_IL_0004:  stloc IJP");
            escribe.WriteLine("DAEMON_IL_0005:  ldloc IJP");
            // A Daemon.Watcher is built around the registry, and a ThreadStart is made from its
            // Ejecutar method. ldftn pushes the method pointer, and the ThreadStart constructor
            // takes the target object and that pointer.
            escribe.WriteLine("DAEMON_IL_0006:  newobj     instance void [Daemon]Daemon.Watcher::.ctor" + 
                "(class [Register]Register.IJoinPoint)");
            escribe.WriteLine("DAEMON_IL_0007:  stloc __objectWatcher");
            escribe.WriteLine("DAEMON_IL_0008:  ldloc __objectWatcher");
            escribe.WriteLine("DAEMON_IL_0009:  ldftn      instance void [Daemon]Daemon.Watcher::Ejecutar()");
            escribe.WriteLine("DAEMON_IL_000a:  newobj     instance void [mscorlib]System.Threading." +
                "ThreadStart::.ctor(object, native int)");
            escribe.WriteLine("DAEMON_IL_000b:  stloc __job");
            escribe.WriteLine("DAEMON_IL_000c:  ldloc __job");
            escribe.WriteLine("DAEMON_IL_000d:  newobj     instance void [mscorlib]System.Threading." +
                "Thread::.ctor(class [mscorlib]System.Threading.ThreadStart)");
            escribe.WriteLine("DAEMON_IL_000e:  stloc __oThread");
            escribe.WriteLine("DAEMON_IL_0011:  ldloc __oThread");
            // Thread.Start begins Ejecutar on a new thread, while Main continues with the code
            // that follows this snippet.
            escribe.WriteLine("DAEMON_IL_0012:  callvirt   instance void [mscorlib]System.Threading.Thread::Start()");
            escribe.WriteLine("DAEMON_IL_0013:  nop");



            if (wantRemoteWeaved){
                // For remote weaving, RemotingConfiguration.Configure reads the configuration file
                // named in the ldstr. Activator.GetObject then creates a proxy for
                // Register.IServer at the given URL, and castclass checks it is an IServer.
                escribe.WriteLine("REGISTRA_IL_0000:  call       class [Register]Register.JoinPoints " + 
                                    "[Register]Register.JoinPoints::GetJoinPoints()");
                escribe.WriteLine("REGISTRA_IL_0005:  stloc IJP");

                //Channel configuration
                escribe.WriteLine("REGISTRA_pipe_IL_0006:  ldstr      \"aplica.config\"");
                escribe.WriteLine("REGISTRA_pipe_IL_000b:  call       void [mscorlib]System.Runtime.Remoting." +
                                    "RemotingConfiguration::Configure(string)");

                //we create the reference to the Server
                escribe.WriteLine("REGISTRA_pipe_IL_0010:  ldtoken    [Register]Register.IServer");
                escribe.WriteLine("REGISTRA_pipe_IL_0015:  call       class [mscorlib]System.Type " + 
                                    "[mscorlib]System.Type::GetTypeFromHandle(valuetype" + 
                                    " [mscorlib]System.RuntimeTypeHandle)");
                escribe.WriteLine("REGISTRA_pipe_IL_001a:  ldstr      \"pipe://MyPipe/Servi\"");

                escribe.WriteLine("REGISTRA_IL_0015:  call       object [mscorlib]System.Activator::GetObject(class [mscorlib]" + 
                                "System.Type,");
                escribe.WriteLine("                                                                        string)");
                escribe.WriteLine("REGISTRA_IL_001a:  castclass  [Register]Register.IServer");
                escribe.WriteLine("REGISTRA_IL_001f:  stloc server");


                
                escribe.WriteLine("REGISTRA_IL_0020:  ldloc server");
                // If the proxy is null, a message is printed and control skips to
                // REGISTRA_IL_0055. Otherwise a confirmation is printed and
                // IServer.recordApplication is called with a fixed application name and the IJP
                // registry.
                escribe.WriteLine("REGISTRA_IL_0021:  brtrue.s   REGISTRA_IL_002f");
                escribe.WriteLine("REGISTRA_IL_0023:  ldstr      \"The Server was not found\"");
                escribe.WriteLine("REGISTRA_IL_0028:  call       void [mscorlib]System.Console::WriteLine(string)");
                escribe.WriteLine("REGISTRA_IL_002d:  br.s       REGISTRA_IL_0055");
           
                escribe.WriteLine("REGISTRA_IL_002f:  ldstr      \"The Server has collected the apllication request\"");
                escribe.WriteLine("REGISTRA_IL_0034:  call       void [mscorlib]System.Console::WriteLine(string)");

                escribe.WriteLine("REGISTRA_IL_0039:  ldloc server");
                escribe.WriteLine("REGISTRA_IL_003a:  ldstr      \"aplicacion\"");
                escribe.WriteLine("REGISTRA_IL_003f:  ldloc IJP");
                escribe.WriteLine("REGISTRA_IL_0040:  callvirt   instance void [Register]Register.IServer::recordApplication(string,");
                escribe.WriteLine("                                                                                           class [Register]Register.IJoinPoint)");        
                escribe.WriteLine("REGISTRA_IL_0045:  ldstr      \"The Server has been called. Press a key in order to exit (to wait to receive requests)\"");
                escribe.WriteLine("REGISTRA_IL_004a:  call       void [mscorlib]System.Console::WriteLine(string)");
                escribe.WriteLine("REGISTRA_IL_0055:  nop");
                escribe.WriteLine("//End injection of remoting code");
            }

            escribe.WriteLine("DAEMON_IL_0017:  nop");
            escribe.WriteLine();
        }




        /// <summary>
        /// It injects code at the end of the main to stop the appliction before execution abortion
        /// </summary>
        public void InjectFinishDaemonCode()
        {
            // Written at the end of Main, after InjectDaemonRegisterCode declared __objectWatcher
            // and __oThread. RequestStop is called on the watcher first, and Thread.Join then
            // blocks Main until the watcher thread has ended, so Main does not return while that
            // thread runs.
            escribe.WriteLine("DAEMON_IL_0024:  ldloc __objectWatcher");
            escribe.WriteLine("DAEMON_IL_0025:  callvirt      instance void [Daemon]Daemon.Watcher::RequestStop()");
            escribe.WriteLine("DAEMON_IL_0026:  nop");
            escribe.WriteLine("DAEMON_IL_0027:  ldloc __oThread");
            escribe.WriteLine("DAEMON_IL_0028:  callvirt   instance void [mscorlib]System.Threading.Thread::Join()");
            escribe.WriteLine("DAEMON_IL_0029:  nop");
            escribe.WriteLine("DAEMON_IL_002a:  nop");
        }




        /// <summary>
        /// Method that injects the code to change the values of variable witness, used to distinguish
        /// if the execution of a method is normal or it is due to an indirec call
        /// </summary>
        public void InjectFieldsMethodExecutionAround(){

            // Zeroes the __witness<i> field of every around/execution entry for a method or
            // constructor, scanning up to the first null slot. Unlike the per-method scans, it
            // neither stops at a match nor checks class and signature. The index goes into both
            // label and field: entry 7 on class N.C gives AUX_AROUND_007a and AUX_AROUND_007b
            // storing into N.C::__witness7.
            ReflectiveStaticInformation[] rsi = AuxStaticInformation.myReflectiveStaticInformation.
                GetDictReflectiveStaticInformation();

            for (int i=0; rsi[i]!=null; i++){
                if (rsi[i].time.CompareTo(Time.around.ToString()) == 0){
                    if (rsi[i].joinPoint.CompareTo(JPoint.execution.ToString()) == 0){
                        if ((rsi[i].typeOfMembers.CompareTo(TypeOfMembers.method.ToString()) == 0) 
                            | (rsi[i].typeOfMembers.CompareTo(TypeOfMembers.constructor.ToString()) == 0)){
                            escribe.WriteLine("AUX_AROUND_00"+i+"a: ldc.i4.0");
                            escribe.WriteLine("AUX_AROUND_00"+i+"b: stsfld int32 "+rsi[i].classOwner+"::__witness"+i);
                        }
                    }
                }
            }
        }





        /// <summary>
        /// Method that unloads the stack elements of the current method into an array of objects,
        /// starting with the last parameter.
        /// </summary>
        /// <param name="cadena">A unique id.</param>
        /// <param name="methodBase">methodBase</param>
        /// <param name="este_assembly">current assembly</param>
        /// <param name="time">Time of the method that we are analizing</param>
        public void InjectMethodCallConstruyeArrayPila(String cadena, MethodBase methodBase,
            Assembly este_assembly, Time time)
        {
            //To obtain the parameter list
            ParameterInfo[] parameterInfo = methodBase.GetParameters();

            // At a call site the arguments sit on the evaluation stack with the last one on top,
            // so they are popped into an object[] from index n-1 down to 0. For f(a, b) the first
            // pass stores b in slot 1 and the second stores a in slot 0, which leaves the array in
            // declaration order.
            if (parameterInfo.Length > 0) {
                escribe.WriteLine("//to unload the stack within the array. " +
                    "Firstly the array must be created");
                escribe.WriteLine(cadena + "_024c_pila:  ldc.i4 " + parameterInfo.Length +
                    "//number of elements in the array");
                escribe.WriteLine(cadena + "_024d_pila:  newarr     [mscorlib]System.Object"
                    + "  //to create the array");
                escribe.WriteLine(cadena + "_0252_pila:  stloc V_" + cadena +
                    "_pila//local array to store the stack    ");

                for (int i = parameterInfo.Length - 1; i >= 0; i--) {
                    escribe.WriteLine("//parametro " + i + " es de tipo " + parameterInfo[i].ParameterType);

                    //boxing of the primitive types and enums
                    escribe.BoxPrimitiveEnum(parameterInfo[i].ParameterType);

                    // Every value is passed to BoxPrimitiveEnum without the escBoxeable test used
                    // by the argument-based methods. It is then parked in V_<cadena>_aux, because
                    // stelem.ref needs the array and index beneath the value.
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_pila2:  stloc V_" + cadena + "_aux" +
                        " //the value on the stack top is stored in an auxiliary variable");
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_pila3:  ldloc    V_" + cadena + "_pila" +
                        "//the array is loaded in the stack");
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_pila4:  ldc.i4  " + i + "   //position " + i);
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_pila5:  ldloc V_" + cadena + "_aux" +
                        " //the auxiliary variable is loaded within the stack");
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_pila6:  stelem.ref" +
                        "   //the auxiliary variable is stored within the array");
                }
            }
        }





        /// <summary>
        /// Method that removes the parameters of the current method from the stack and,
        /// when the time is around, also the object this.
        /// </summary>
        /// <param name="cadena">A unique id.</param>
        /// <param name="methodBase">methodBase</param>
        /// <param name="este_assembly">current assembly</param>
        /// <param name="time">Time of the method that we are analizing</param>
        public void InjectMethodLimpiarPila(String cadena, MethodBase methodBase,
            Assembly este_assembly, Time time)
        {
            ParameterInfo[] parameterInfo = methodBase.GetParameters();

            // One pop is emitted per parameter, so a call with three arguments gets three pops.
            if (parameterInfo.Length > 0) {
                for (int i = parameterInfo.Length - 1; i >= 0; i--) {
                    escribe.WriteLine("//parametro " + i + " ");
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_pila2:  pop  //the parameter is erased of the stack");
                }
            }

            // Constructors stop once the arguments are removed. For an instance method, only
            // around time also pops the receiver, which lies below the arguments and is reached
            // once they are gone.
            if (methodBase.IsConstructor | methodBase.Name.Equals(".cctor"))
            {
                return;
            }

            if (!methodBase.IsStatic && time == Time.around)
            {
                escribe.WriteLine("pop //pop the object this ");
            }
        }





        /// <summary>
        /// Method that unloads the stack elements of the current method and reconstruct them in a array of type Paran,
        /// unless it is a static method, the this is stored apart.
        /// </summary>
        /// <param name="cadena">A unique id.</param>
        /// <param name="methodBase">methodBase</param>
        ///<param name="este_assembly">current assembly</param>
        ///<param name="time">Time of the method that we are analizing</param>
        public void InjectMethodCallConstruyeArrayParametros(String cadena, String cadena_anterior, 
            MethodBase methodBase, Assembly este_assembly, Time time)
        {
            //To obtain the parameter list
            ParameterInfo[] parameterInfo = methodBase.GetParameters();

            // Builds the Param[] in V_<cadena_anterior>_2 from the object[] already in
            // V_<cadena_anterior>_pila, so InjectMethodCallConstruyeArrayPila must have run with
            // that id first. Labels use cadena and locals use cadena_anterior, and nothing is
            // written for a parameterless method.
            if (parameterInfo.Length > 0) {
                escribe.WriteLine(cadena + "_024c:  ldc.i4  " +
                    parameterInfo.Length + "//number of positions in the array");
                escribe.WriteLine(cadena + "_024d:  newarr     [Interfaces]Interfaces.Param" +
                    "   //to create the array");
                escribe.WriteLine(cadena + "_0252:  stloc V_" + cadena_anterior +
                    "_2//local AOP param    ");


                // The loop runs from the last parameter down, but every value is read from the
                // array by index rather than popped, so the order does not change the result.
                for (int i =  parameterInfo.Length-1; i >=0; i--) {

                    //Name of the Param object
                    escribe.WriteLine("//parameter " + i);
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_0254:  ldloc    V_" + cadena_anterior +
                        "_2//to load the local variable Param");
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_0256:  ldc.i4  " + i + "   //position " + i);
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_0257:  ldelema    [Interfaces]Interfaces.Param " +
                        "//to load the element address which is within Param");
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_025c:  ldstr      \"" + parameterInfo[i].Name + "\"" 
                        + "    //name value of Parameter");
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_0261:  stfld      string " +
                        "[Interfaces]Interfaces.Param::name"
                        + "   //to store the stack value in the name field of array");

                    //type
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_0266:  ldloc    V_" + cadena_anterior +
                        "_2//to load the local variable Param");
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_0268:  ldc.i4 " + i + " //position " + i);
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_0269:  ldelema    [Interfaces]Interfaces.Param " +
                        "//to load the element addredd which is within Param");
                    escribe.Write(cadena + "_PA" +
                        i + "_026e:  ldtoken    ");
                    escribe.PrintTypeInIL(parameterInfo[i].ParameterType,este_assembly);
                    escribe.WriteLine("//paramater type");
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_0273:  call       class [mscorlib]System.Type" +
                        " [mscorlib]System.Type::GetTypeFromHandle" + 
                        "(valuetype [mscorlib]System.RuntimeTypeHandle)");
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_0278:  stfld      class [mscorlib]System.Type" +
                        " [Interfaces]Interfaces.Param::'type'");
                    //val

                    escribe.WriteLine(cadena + "_PA" +
                        i + "_027d:  ldloc    V_" + cadena_anterior +
                        "_2//to load the local variable Param");
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_027f:  ldc.i4 " + i + " //position " + i);
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_0280:  ldelema    [Interfaces]Interfaces.Param " +
                        "//to load the element address which is within Param");
                    // Param.val takes the reference already stored in slot i of the pila array,
                    // read with ldelem.ref, so values boxed when that array was built are reused
                    // as they are.
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_0057b_carga1:  ldloc    V_" + cadena_anterior +
                        "_pila//to load the array variable to statck");
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_0057b_carga2:  ldc.i4  "
                        + i + " //position " + i);
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_0057b_carga3:  ldelem.ref //the address objectwhich is in the array variable is loaded ");  


                    Type tipoParam = parameterInfo[i].ParameterType;
                    // Only for a ByRef parameter, ldobj with the element type is applied to that
                    // value, followed by boxing for types escBoxeable accepts. When BoxUnBox(0)
                    // returns false, a plain box of the element type is written rather than a call
                    // to BoxPrimitiveEnum.
                    if(parameterInfo[i].ParameterType.IsByRef){
                        tipoParam = parameterInfo[i].ParameterType.GetElementType();
                        escribe.Write(cadena + "_PA" + i +
                            "_0057a:\t   ldobj      ");
                        escribe.PrintTypeInIL(tipoParam, este_assembly);
                        escribe.WriteLine();


                    //we box if it is necessary (the enum type either primitive or user defined )
                        if (Varios.escBoxeable(tipoParam)) {
                            escribe.Write(cadena + "_PA" + i +
                                "_0057b:    ");

                            if (!escribe.BoxUnBox(0, tipoParam)) {
                                escribe.Write("  box ");
                                escribe.PrintTypeInIL(tipoParam, este_assembly);
                            }

                            escribe.WriteLine();

                        }
                    }






                    escribe.WriteLine(cadena + "_PA" +
                        i + "_0286:  stfld      object " + "[Interfaces]Interfaces.Param::val" +
                        " //to store within Param::val the value in the top of stack");
                }

                escribe.WriteLine("//END LOAD PARAMETERS");
            }
        }







        /// <summary>
        /// Method that reconstructs the load stack for executing the method in question
        /// </summary>
        /// <param name="methodBase">methodBase</param>
        /// <param name="cadena">A unique id.</param>
        public void InjectMethodCallPushThis(String cadena, MethodBase methodBase, Time time)
        {
            // Pushes the receiver saved by InjectMethodCallObtenThis under the same cadena and the
            // same conditions: an instance, non-constructor member with a time other than around.
            // Around is excluded on both sides, so the store and the push stay paired.
            if (methodBase.IsConstructor | methodBase.Name.Equals(".cctor"))
            {
                return;
            }
            //Si es el time around o after, this ha sido eliminado de la pila, hay que volverlo a cargar en esta instante

            if (!methodBase.IsStatic && time != Time.around)
            {
                //we push ever the value of this (we use it like aux)   
                escribe.WriteLine(cadena+"_0057c: ldloc V_" + cadena + "_this " +
                "//push the object ");

            }
        }





        /// <summary>
        /// Method that reconstructs the load stack for executing the method in question.
        /// It is intended to introducir en la pila ESTA el objeto, a modo de valor auxiliar
        /// despues de ejecutar el aspecto before o el aspecto after
        /// </summary>
        /// <param name="cadena">A unique id.</param>
        /// <param name="methodBase">methodBase</param>
        /// <param name="este_assembly">the current assembly</param>
        public void InjectMethodCallObtenThis(String cadena, String cadena_anterior, MethodBase methodBase,
            Assembly este_assembly, Time time)
        {
            // Constructors are skipped here; InjectMethodCallLlama stores and restores a
            // constructor's receiver itself.
            if (methodBase.IsConstructor | methodBase.Name.Equals(".cctor"))
            {
                return;
            }
            //Si es el time around, this debe permanecer en la pila no hay que sacarlo
            if (!methodBase.IsStatic && time != Time.around)
            {
                //we copy always the value of this (we use it like auxiliary variable)
                if (methodBase.DeclaringType.IsPrimitive){
                    // A receiver of a primitive declaring type is read with ldobj of that mscorlib
                    // type, and an enum declaring type is read as System.Int32. BoxPrimitiveEnum
                    // then boxes it before it goes into V_<cadena>_this.
                    escribe.WriteLine("ldobj [mscorlib]"+ methodBase.DeclaringType.ToString());
                }
                if (methodBase.DeclaringType.IsEnum){
                   escribe.WriteLine("ldobj [mscorlib]System.Int32");
                }


                escribe.BoxPrimitiveEnum(methodBase.DeclaringType);
                escribe.WriteLine("stloc V_" + cadena + "_this " +
                "//pop the object ");

            }
        }





        /// <summary>
        /// Method that reconstructs the load pile to execute the method in question.
        /// </summary>
        /// <param name="cadena">A unique id.</param>
        /// <param name="methodBase">methodBase</param>
        /// <param name="este_assembly">current assembly</param>
        public void InjectMethodCallReconstruyePila(String cadena, MethodBase methodBase, Assembly este_assembly)
        {
            ParameterInfo[] parameterInfo = methodBase.GetParameters();

            // Pushes the arguments back from V_<cadena>_pila in declaration order 0..n-1, so the
            // last argument ends on top, the reverse of how InjectMethodCallConstruyeArrayPila
            // popped them. For f(a, b), slot 0 (a) is pushed first, then slot 1 (b).
            if (parameterInfo.Length > 0) {
                escribe.WriteLine("//in this point, the stack initiates its reconstruction " +
                    cadena);
                for (int i = 0; i < parameterInfo.Length; i++) {
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_027d_carga:  ldloc    V_" + cadena +
                        "_pila//to load the auxiliary variable in the stack");
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_027f_carga:  ldc.i4  " + i + " //position " + i);
                    escribe.WriteLine(cadena + "_PA" +
                        i + "_0280_carga:  ldelem.ref //to load the objet address which is in the " +
                        " auxiliary variable in the stack"); 

                    // Each element is an object reference. Enum types become values again through
                    // unbox, which yields an address, followed by ldobj. Other types escBoxeable
                    // accepts go through BoxUnBox with mode 1, and anything else is pushed as the
                    // reference.
                    if (parameterInfo[i].ParameterType.IsEnum){
                        escribe.Write("unbox ");
                        escribe.PrintTypeInIL(parameterInfo[i].ParameterType,este_assembly);
                        escribe.WriteLine();
                        escribe.Write("ldobj ");
                        escribe.PrintTypeInIL(parameterInfo[i].ParameterType,este_assembly);
                        escribe.WriteLine();
                    }
                    else if (Varios.escBoxeable(parameterInfo[i].ParameterType))
                    {
                        escribe.BoxUnBox(1, parameterInfo[i].ParameterType);
                    }

                }

                escribe.WriteLine("//pila reconstruida " + cadena);
            }
        }





        /// <summary>
        /// Method that injects the code that walks the list of advices of a call join point
        /// and executes each of them through its IExecute object.
        /// </summary>
        /// <param name="cadena">A unique id.</param>
        /// <param name="cadena_anterior">id of the local variables of the join point</param>
        /// <param name="methodBase">methodBase</param>
        /// <param name="este_assembly">current assembly</param>
        /// <param name="time">before, after or around</param>
        /// <param name="typeOfAspectized">is the aspect reflective?.</param>
        /// <param name="numberJoinPoint">number of the methos of the advice</param>
        public void InjectMethodCallLlama(String cadena, String cadena_anterior, MethodBase methodBase,
            Assembly este_assembly, Time time, TypeOfAspectized typeOfAspectized, int numberJoinPoint)
        {
            // Dynamic call join point: it walks the advice list in V_<cadena_anterior>_0 and calls
            // Execute on each advice's IExecute object, as InjectMethodExecuteDynamicLlamada does.
            // Here, however, the receiver, arguments and result come from locals named by
            // cadena_anterior.
            bool esConstructor = methodBase.Name.Equals(".ctor") | methodBase.Name.Equals(".cctor");

            //the this pointer of a constructor is kept apart
            if (esConstructor) {
                // For a constructor, the top of the stack is stored in V_<cadena_anterior>_this
                // only for before on System.Object, or for after on any other type. The same
                // condition at the end pushes it back, so the stack height is unchanged across the
                // snippet.
                bool esObject = methodBase.DeclaringType.FullName.Equals("System.Object");
                if ((esObject && time == Time.before) | (!esObject && time == Time.after)) {
                    escribe.WriteLine(cadena + "_0000:  stloc V_" + cadena_anterior +
                        "_this //store the this pointer of the constructor");
                }
            }

            escribe.WriteLine(cadena + "_0001:  call class [Register]Register.JoinPoints [Register]Register.JoinPoints::GetJoinPoints()");
            escribe.WriteLine(cadena + "_0002:  stloc IJP");
            //load the local variable that contains the list of advices
            escribe.WriteLine(cadena + "_0003:  ldloc V_" + cadena_anterior + "_0");
            escribe.WriteLine(cadena + "_0004:  callvirt   instance class [mscorlib]System.Collections.IEnumerator " +
                "[mscorlib]System.Collections.ArrayList::GetEnumerator()");
            escribe.WriteLine(cadena + "_0005:  stloc    CS$5$0001_" + cadena_anterior);
            // Jumps straight to the MoveNext test at <cadena>_0054a, so an empty list runs no
            // advice. This form has no around re-entry guard.
            escribe.WriteLine(cadena + "_0006:  br       " + cadena + "_0054a");

            escribe.WriteLine(cadena + "_0007in:  ldloc    CS$5$0001_" + cadena_anterior);
            escribe.WriteLine(cadena + "_0008:  callvirt   instance object " +
                "[mscorlib]System.Collections.IEnumerator::get_Current()");
            escribe.WriteLine(cadena + "_0009:  castclass  [PointCut]PointCut.Advice");
            escribe.WriteLine(cadena + "_0010:  stloc V_" + cadena_anterior + "_advice");

            if (wantRemoteWeaved) {
                escribe.WriteLine(cadena + "_0030aRL:    nop");
                escribe.WriteLine(cadena + "_0030bRL: ldloc V_" + cadena_anterior + "_advice");
                escribe.WriteLine(cadena + "_0030cRL: callvirt   instance valuetype [Interfaces]Interfaces.TypeOfDynamicInjection " +
                    "[PointCut]PointCut.Advice::GetTypeDynamicInjection()");
                // Uses the same double ceq as the execution form: a TypeOfDynamicInjection of 0
                // selects the local lookup by assembly name, and any other value selects the
                // remote one.
                escribe.WriteLine(cadena + "_0030dRL: ldc.i4.0");
                escribe.WriteLine(cadena + "_0030eRL: ceq");
                escribe.WriteLine(cadena + "_0030fRL: ldc.i4.0");
                escribe.WriteLine(cadena + "_00310RL: ceq");
                escribe.WriteLine(cadena + "_00311RL: stloc CS$4$0002_" + cadena_anterior);
                escribe.WriteLine(cadena + "_00312RL: ldloc CS$4$0002_" + cadena_anterior);
                escribe.WriteLine(cadena + "_00313RL: brtrue " + cadena + "_0030aR");

                escribe.WriteLine(cadena + "_0030aL:  nop");
                escribe.WriteLine(cadena + "_0030bL:  ldloc IJP");
                escribe.WriteLine(cadena + "_0030cL:  ldloc V_" + cadena_anterior + "_advice");
                escribe.WriteLine(cadena + "_0030dL:  callvirt   instance string [PointCut]PointCut.Advice::GetAssembly()");
                escribe.WriteLine(cadena + "_0030eL:  callvirt   instance class [AdviceInyected]AdviceInyected.AdviceInyected " +
                    "[Register]Register.IJoinPoint::GetAdviceInyected(string)");
                escribe.WriteLine(cadena + "_0030fL:  br " + cadena + "_0030e");

                escribe.WriteLine(cadena + "_0030aR:  nop");
                escribe.WriteLine(cadena + "_0030bR:  ldloc IJP");
                escribe.WriteLine(cadena + "_0030cR:  ldloc V_" + cadena_anterior + "_advice");
                escribe.WriteLine(cadena + "_0030dR:  callvirt   instance string [PointCut]PointCut.Advice::GetAssembly()");
                escribe.WriteLine(cadena + "_0030eR:  callvirt   instance class [AdviceInyected]AdviceInyected.AdviceInyected " +
                    "[Register]Register.IJoinPoint::GetAdviceInyectedRemote(string)");
                escribe.WriteLine(cadena + "_0030fR:  br " + cadena + "_0030e");
            }
            else {
                //we take the position of the advice
                escribe.WriteLine(cadena + "_0030bL:  ldloc IJP");
                escribe.WriteLine(cadena + "_0030cL:  ldloc V_" + cadena_anterior + "_advice");
                escribe.WriteLine(cadena + "_0030dL:  callvirt   instance int32 [PointCut]PointCut.Advice::GetPositionAdvIny()");
                escribe.WriteLine(cadena + "_0030eL:  callvirt   instance class [AdviceInyected]AdviceInyected.AdviceInyected " +
                    "[Register]Register.IJoinPoint::GetAdviceInyected(int32)");
            }
            //we take the object that implements the interface IExecute
            escribe.WriteLine(cadena + "_0030e:  callvirt instance class [ICaller]Caller.IExecute " +
                "[AdviceInyected]AdviceInyected.AdviceInyected::GetObjectAdvice()");

            //We must create the parameters of the call to the advice
            escribe.WriteLine(cadena + "_0019:  //create parameters of the advice");

            //position of the advice
            escribe.WriteLine(cadena + "_0020:  ldloc V_" + cadena_anterior + "_advice");
            // GetPosition supplies the first int32 argument of every Execute overload called
            // below.
            escribe.WriteLine(cadena + "_0021:  callvirt   instance int32 [PointCut]PointCut.Advice::GetPosition()");

            //This code is introduced only if the Advice is reflective
            if (typeOfAspectized == TypeOfAspectized.advisedMember) {
                //namespace
                if (methodBase.DeclaringType.Namespace != null) {
                    escribe.WriteLine(cadena + "_0024:  ldstr      \"" +
                        methodBase.DeclaringType.Namespace.ToString() + "\"//namespace");
                }
                else {
                    escribe.WriteLine(cadena + "_0024:  ldstr      \"namespace vacio\"//namespace");
                }
                //class
                escribe.WriteLine(cadena + "_0025:  ldstr      \"" +
                    methodBase.DeclaringType.Name + "\"//class");
                //method/constructor
                escribe.WriteLine(cadena + "_0026:  ldstr      \"" + methodBase.Name +
                    "\"//method/constructor");

                //typeofmembers (2->method, 3->constructor)
                if (methodBase.Name.Equals(".ctor") | methodBase.Name.Equals(".cctor")) {
                    escribe.WriteLine(cadena + "_0027:  ldc.i4.3   //interfaces.typeofmembers 3-->constructor");
                }
                else {
                    escribe.WriteLine(cadena + "_0027:  ldc.i4.2   //interfaces.typeofmembers 2-->method");
                }

                //jpoint
                escribe.WriteLine(cadena + "_0028:  ldc.i4.0   //interfaces.jpoint 0-->call");

                //time of the advice
                switch (time) {
                    // Time is pushed as 1 for after, 0 for before and 2 for around; any other
                    // value writes nothing.
                    case Time.after:
                        escribe.WriteLine(cadena + "_0029:  ldc.i4.1   //interfaces.time 1->after");
                        break;
                    case Time.before:
                        escribe.WriteLine(cadena + "_0029:  ldc.i4.0   //interfaces.time 0->before");
                        break;
                    case Time.around:
                        escribe.WriteLine(cadena + "_0029:  ldc.i4.2   //interfaces.time 2->around");
                        break;
                }
            }

            if (typeOfAspectized == TypeOfAspectized.advisedMember ||
                typeOfAspectized == TypeOfAspectized.advisedMemberLight) {

                if (typeOfAspectized == TypeOfAspectized.advisedMemberLight) {
                    escribe.WriteLine(cadena + "_0026:  ldstr      \"" + methodBase.Name +
                        "\"//method/constructor");
                }

                //return value
                if (!(methodBase.IsConstructor | methodBase.Name.Equals(".cctor"))) {
                    // A non-constructor passes V_<cadena_anterior>_retorno whenever it returns a
                    // value, whatever the time; a constructor passes it only for around.
                    if (((MethodInfo)methodBase).ReturnType.ToString().CompareTo("System.Void") != 0) {
                        escribe.WriteLine(cadena + "_0031: ldloc V_" + cadena_anterior + "_retorno //return value");
                    }
                    else {
                        escribe.WriteLine(cadena + "_0031: ldnull //return value");
                    }
                }
                else if (time == Time.around) {
                    escribe.WriteLine(cadena + "_0031: ldloc V_" + cadena_anterior + "_retorno //return value");
                }
                else {
                    escribe.WriteLine(cadena + "_0031: ldnull //return value");
                }

                //upload the array of parameters
                if (methodBase.GetParameters().Length > 0) {
                    // The array comes from V_<cadena_anterior>_pila when there are parameters, and
                    // null is pushed otherwise.
                    escribe.WriteLine(cadena + "_0032:  ldloc V_" + cadena_anterior + "_pila // local parameters");
                }
                else {
                    escribe.WriteLine(cadena + "_0032:  ldnull     //interfaces.param[], there are not parameters");
                }

                //this
                if (methodBase.IsStatic) {
                    escribe.WriteLine(cadena + "_0033:  ldnull//there is not this");
                }
                else {
                    // The receiver comes from V_<cadena_anterior>_this rather than from argument
                    // 0.
                    escribe.WriteLine(cadena + "_0033:  ldloc V_" + cadena_anterior + "_this //this");
                }
            }

            if (typeOfAspectized == TypeOfAspectized.advisedMember) {
                escribe.WriteLine(cadena + "_0034:  callvirt   instance object " +
                    "[ICaller]Caller.IExecute::Execute(int32,");
                escribe.WriteLine("                          string,");
                escribe.WriteLine("                          string,");
                escribe.WriteLine("                          string,");
                escribe.WriteLine("                          valuetype [Interfaces]Interfaces.TypeOfMembers,");
                escribe.WriteLine("                          valuetype [Interfaces]Interfaces.JPoint,");
                escribe.WriteLine("                          valuetype [Interfaces]Interfaces.Time,");
                escribe.WriteLine("                          object,");
                escribe.WriteLine("                          object[],");
                escribe.WriteLine("                          object)");
            }
            else if (typeOfAspectized == TypeOfAspectized.advisedMemberLight) {
                escribe.WriteLine(cadena + "_0034:  callvirt   instance object " +
                    "[ICaller]Caller.IExecute::Execute(int32,");
                escribe.WriteLine("                          string,");
                escribe.WriteLine("                          object,");
                escribe.WriteLine("                          object[],");
                escribe.WriteLine("                          object)");
            }
            else if (typeOfAspectized == TypeOfAspectized.advisedField) {
                // advisedField passes aux[numberJoinPoint]; for example, aux[2] when
                // numberJoinPoint is 2.
                escribe.WriteLine(cadena + "_0034a: ldsfld      class [Interfaces]" +
                    "Interfaces.ReflectiveStaticInformation[] __Aux.AuxStaticInformation::aux");
                //position of the joinpoint inside the auxiliary array
                escribe.WriteLine(cadena + "_0034b: ldc.i4 " + numberJoinPoint);
                escribe.WriteLine(cadena + "_0034c: ldelem.ref");
                escribe.WriteLine(cadena + "_0034d: callvirt   instance void " +
                    "[ICaller]Caller.IExecute::Execute(int32,  class [Interfaces]Interfaces.ReflectiveStaticInformation)");
            }
            else if (typeOfAspectized == TypeOfAspectized.simpleAspect) {
                escribe.WriteLine(cadena + "_0034:  callvirt   instance void [ICaller]Caller.IExecute::Execute(int32)");
            }

            if (typeOfAspectized == TypeOfAspectized.advisedMemberLight ||
                typeOfAspectized == TypeOfAspectized.advisedMember) {
                // For around, each advice's object result replaces the previous one in
                // V_<cadena_anterior>_aux, so only the last advice's result remains after the
                // loop.
                if (time != Time.around) {
                    escribe.WriteLine(cadena + "_0035:  pop//when the time is Before or After");
                }
                else {
                    escribe.WriteLine(cadena + "_0035: stloc V_" + cadena_anterior + "_aux");
                }
            }

            //we move the position of the iterator and go back while there are advices
            escribe.WriteLine(cadena + "_0054:   nop");
            escribe.WriteLine(cadena + "_0054a:  ldloc    CS$5$0001_" + cadena_anterior);
            escribe.WriteLine(cadena + "_0054b:  callvirt   instance bool " +
                "[mscorlib]System.Collections.IEnumerator::MoveNext()");
            // MoveNext's bool goes straight to brtrue, looping back to <cadena>_0007in while
            // advices remain.
            escribe.WriteLine(cadena + "_0054e:  brtrue   " + cadena + "_0007in");

            // For around, the saved result of the reflective advice is pushed and control jumps
            // unconditionally to <cadena>_llamado, a label this method does not write. The
            // return-value reload below is therefore not executed on this path.
            if (time == Time.around) {
                if (typeOfAspectized == TypeOfAspectized.advisedMemberLight ||
                    typeOfAspectized == TypeOfAspectized.advisedMember) {
                    escribe.WriteLine(cadena + "_0054f:  ldloc V_" + cadena_anterior + "_aux");
                }
                escribe.WriteLine(cadena + "_0054g:  br " + cadena + "_llamado");
            }

            //load the return value
            if (!(methodBase.IsConstructor | methodBase.Name.Equals(".cctor")) &&
                ((MethodInfo)methodBase).ReturnType.ToString().CompareTo("System.Void") != 0 &&
                time == Time.after) {
                // For after on a non-void method, the boxed result in V_<cadena_anterior>_retorno
                // is turned back into the declared type. Enums use unbox and ldobj, other
                // escBoxeable types use BoxUnBox mode 1, and references are left as they are.
                Type tipoRetorno = ((MethodInfo)methodBase).ReturnType;
                escribe.WriteLine(cadena + "_0057b:  ldloc V_" + cadena_anterior + "_retorno");
                if (tipoRetorno.IsEnum) {
                    escribe.Write("unbox ");
                    escribe.PrintTypeInIL(tipoRetorno, este_assembly);
                    escribe.WriteLine();
                    escribe.Write("ldobj ");
                    escribe.PrintTypeInIL(tipoRetorno, este_assembly);
                    escribe.WriteLine();
                }
                else if (Varios.escBoxeable(tipoRetorno)) {
                    escribe.BoxUnBox(1, tipoRetorno);
                }
            }
            else {
                escribe.WriteLine(cadena + "_0057b:  nop");
            }

            //the this pointer of a constructor is restored
            bool esDeObject = methodBase.DeclaringType.FullName.Equals("System.Object");
            // Pushes the constructor receiver back using the same System.Object and time condition
            // as the store at the top, recomputed here into esDeObject, so the store and the
            // reload pair up.
            if (esConstructor & ((esDeObject & time == Time.before) | (!esDeObject & time == Time.after))) {
                escribe.WriteLine(cadena + "_0058:  ldloc V_" + cadena_anterior +
                    "_this //store the this pointer of the constructor");
            }
        }

    }
}
