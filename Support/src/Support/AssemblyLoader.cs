/*
 * On first use, loads an assembly from the embedded resource named exactly like the executing
 * assembly, decoded by ResourceDecoder. After RegisterResourceResolver, it answers AppDomain
 * resource lookups with that assembly. The assembly is returned only when it holds a resource of
 * the requested name; otherwise null.
 */
using System;
using System.IO;
using System.Reflection;

namespace Support
{
	internal class AssemblyLoader
	{
		static AssemblyLoader()
		{
			if (AssemblyLoader.loadedAssembly == null)
			{
				Assembly executingAssembly = Assembly.GetExecutingAssembly();
				string name = executingAssembly.GetName().Name;
				string[] manifestResourceNames = executingAssembly.GetManifestResourceNames();
				for (int i = 0; i < manifestResourceNames.Length; i++)
				{
					if (name == manifestResourceNames[i])
					{
						Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(name);
						byte[] rawAssembly = ResourceDecoder.DecodeResource(manifestResourceStream);
						AssemblyLoader.loadedAssembly = Assembly.Load(rawAssembly);
						return;
					}
				}
			}
		}

		internal static void RegisterResourceResolver()
		{
			AppDomain.CurrentDomain.ResourceResolve += AssemblyLoader.OnResourceResolve;
		}

		private static Assembly OnResourceResolve(object sender, ResolveEventArgs args)
		{
			// With no loaded assembly the lookup falls through and returns null via
			// loadedAssembly.
			if (AssemblyLoader.loadedAssembly != null)
			{
				foreach (string text in AssemblyLoader.loadedAssembly.GetManifestResourceNames())
				{
					if (text == args.Name)
					{
						return AssemblyLoader.loadedAssembly;
					}
				}
				return null;
			}
			return AssemblyLoader.loadedAssembly;
		}

		private static readonly Assembly loadedAssembly;
	}
}
