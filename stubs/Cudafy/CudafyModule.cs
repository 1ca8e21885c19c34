// CPU stand-in for CUDAfy.NET and a CUDA device: a module names the types whose [Cudafy] kernels it
// holds, with a checksum of each type's build, instead of CUDA source; no nvcc runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Cudafy
{
    public class CudafyModule
    {
        private const string TypeLine = "// type ";

        internal readonly Dictionary<string, MethodInfo> Kernels = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// One line for each type: "// type", the checksum of the type's build, then the type's
        /// assembly-qualified name.
        /// </summary>
        public string CudaSourceCode { get; set; }

        internal static string Describe(Type type)
        {
            return TypeLine + type.Module.ModuleVersionId + " " + type.AssemblyQualifiedName + "\n";
        }

        /// <summary>
        /// Gives the module serialized in the file, with its kernels ready, or null when there is
        /// no such file.
        /// </summary>
        public static CudafyModule TryDeserialize(string filename)
        {
            if (!File.Exists(filename))
            {
                return null;
            }
            var module = new CudafyModule {CudaSourceCode = File.ReadAllText(filename)};
            if (module.TryVerifyChecksums())
            {
                module.Compile(eGPUCompiler.CudaNvcc, false);
            }
            return module;
        }

        /// <summary>
        /// False when a type no longer loads or was built anew since the module was made.
        /// </summary>
        public bool TryVerifyChecksums()
        {
            foreach (var fields in TypeLines())
            {
                var type = Type.GetType(fields[1], false);
                if (type == null || type.Module.ModuleVersionId.ToString() != fields[0])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The checksum and the type name of each type line.
        /// </summary>
        private IEnumerable<string[]> TypeLines()
        {
            foreach (var line in (CudaSourceCode ?? string.Empty).Split('\n'))
            {
                if (line.StartsWith(TypeLine))
                {
                    yield return line.Substring(TypeLine.Length).Split(new[] {' '}, 2);
                }
            }
        }

        /// <summary>
        /// Finds the static [Cudafy] methods that take a GThread first in every type of the source.
        /// </summary>
        public void Compile(eGPUCompiler compiler, bool deleteGeneratedCode)
        {
            Kernels.Clear();
            foreach (var fields in TypeLines())
            {
                var type = Type.GetType(fields[1], true);
                foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                {
                    var parameters = method.GetParameters();
                    if (method.IsDefined(typeof(CudafyAttribute), false) && parameters.Length > 0 &&
                        parameters[0].ParameterType == typeof(GThread))
                    {
                        Kernels[method.Name] = method;
                    }
                }
            }
        }

        public void Serialize(string filename)
        {
            File.WriteAllText(filename, CudaSourceCode);
        }
    }
}

namespace Cudafy.Translator
{
    public static class CudafyTranslator
    {
        public static CudafyModule Cudafy(ePlatform platform, eArchitecture architecture, Version version,
                                          bool forceDLL, params Type[] types)
        {
            var module = new CudafyModule {CudaSourceCode = string.Empty};
            foreach (var type in types)
            {
                module.CudaSourceCode += CudafyModule.Describe(type);
            }
            return module;
        }
    }
}
