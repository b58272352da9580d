/*
 * Fills static non-public delegate fields of a type with delegates to one method. The type and
 * method are found by metadata tokens in this assembly's first module. Static methods are bound
 * directly. Instance methods get a dynamic method that takes the target first, as object or as a
 * by-ref value type, then forwards all arguments to a call. A failure on one field is swallowed so
 * the remaining fields are still set.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace Support
{
	internal class DelegateBinder
	{
		static DelegateBinder()
		{
			if (typeof(MulticastDelegate) != null)
			{
				DelegateBinder.moduleHandle = Assembly.GetExecutingAssembly().GetModules()[0].ModuleHandle;
			}
		}

		public static void BindStaticFieldDelegates(int typeToken, int methodToken, int declaringTypeToken)
		{
			try
			{
				Type typeFromHandle = Type.GetTypeFromHandle(DelegateBinder.moduleHandle.ResolveTypeHandle(typeToken));
				MethodInfo methodInfo;
				// The value 16777215 selects resolving the method without a declaring type handle;
				// any other token supplies one, as generic declaring types need.
				if (declaringTypeToken == 16777215)
				{
					methodInfo = (MethodInfo)MethodBase.GetMethodFromHandle(DelegateBinder.moduleHandle.ResolveMethodHandle(methodToken));
				}
				else
				{
					methodInfo = (MethodInfo)MethodBase.GetMethodFromHandle(DelegateBinder.moduleHandle.ResolveMethodHandle(methodToken), DelegateBinder.moduleHandle.ResolveTypeHandle(declaringTypeToken));
				}
				foreach (FieldInfo fieldInfo in typeFromHandle.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetField))
				{
					try
					{
						Delegate value;
						if (methodInfo.IsStatic)
						{
							value = Delegate.CreateDelegate(fieldInfo.FieldType, methodInfo);
						}
						else
						{
							ParameterInfo[] parameters = methodInfo.GetParameters();
							// One extra slot for the target: a method with two parameters gets
							// three argument types.
							int argumentCount = parameters.Length + 1;
							Type[] argumentTypes = new Type[argumentCount];
							if (methodInfo.DeclaringType.IsValueType)
							{
								argumentTypes[0] = methodInfo.DeclaringType.MakeByRefType();
							}
							else
							{
								argumentTypes[0] = typeof(object);
							}
							for (int i = 1; i < argumentCount; i++)
							{
								argumentTypes[i] = parameters[i - 1].ParameterType;
							}
							DynamicMethod dynamicMethod = new DynamicMethod(string.Empty, methodInfo.ReturnType, argumentTypes, typeFromHandle, true);
							ILGenerator ilgenerator = dynamicMethod.GetILGenerator();
							// Ldarg_0 to Ldarg_3 have short forms; from index 4 Ldarg_S takes a
							// byte index, so arguments load in their original order.
							ilgenerator.Emit(OpCodes.Ldarg_0);
							if (argumentCount > 1)
							{
								ilgenerator.Emit(OpCodes.Ldarg_1);
							}
							if (argumentCount > 2)
							{
								ilgenerator.Emit(OpCodes.Ldarg_2);
							}
							if (argumentCount > 3)
							{
								ilgenerator.Emit(OpCodes.Ldarg_3);
							}
							if (argumentCount > 4)
							{
								for (int i = 4; i < argumentCount; i++)
								{
									ilgenerator.Emit(OpCodes.Ldarg_S, (byte)i);
								}
							}
							// The call opcode is chosen by the field's FamilyOrAssembly flag:
							// Callvirt when set, Call otherwise.
							ilgenerator.Emit(fieldInfo.IsFamilyOrAssembly ? OpCodes.Callvirt : OpCodes.Call, methodInfo);
							ilgenerator.Emit(OpCodes.Ret);
							value = dynamicMethod.CreateDelegate(typeFromHandle);
						}
						fieldInfo.SetValue(null, value);
					}
					catch (Exception)
					{
					}
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		private static ModuleHandle moduleHandle;
	}
}
