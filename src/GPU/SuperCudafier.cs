/*
 * Builds or reloads a compiled GPU module for a set of types, caching it on disk per calling
 * method. A cached file that loads and passes its checksum check is returned as is. Otherwise each
 * type is translated on its own, the CUDA sources are concatenated, optional text replacements are
 * applied to the combined source, and the result is compiled with nvcc and written back to the
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Cudafy;
using Cudafy.Host;
using Cudafy.Translator;

namespace EldaVan.GPU {
    class SuperCudafier {
        /// <summary>
        /// The cache file is named after the calling method, for example
        /// "EldaVan.FDTDDrawMachine..ctor.cdfy". Each caller therefore gets its own compiled
        /// module on disk.
        /// </summary>
        public static CudafyModule Cudafy(Type[] types, Dictionary<string, string> replaceList = null) {
            // StackTrace(1) skips this method, so frame 0 is whichever method called Cudafy.
            var trace = new StackTrace(1);
            StackFrame CallStack = trace.GetFrame(0);

            String SerializedResultFileName = string.Format("{0}.{1}.cdfy", CallStack.GetMethod().DeclaringType.FullName,
                                                            CallStack.GetMethod().Name);

            // A missing file or a failed checksum check triggers a full rebuild; the cache name
            // depends on neither types nor replaceList.
            var result = CudafyModule.TryDeserialize(SerializedResultFileName);
            if (result == null || !result.TryVerifyChecksums()) {
                result = new CudafyModule();
                CudafyModule temp = new CudafyModule();
                foreach (var t in types) {
                    var version = null as System.Version;
                    bool forceDLLUsage = false;
                    var types1 = new Type[] { t };

                    temp = CudafyTranslator.Cudafy(ePlatform.x64, eArchitecture.sm_11, version, forceDLLUsage, types1);
                    result.CudaSourceCode += temp.CudaSourceCode;
                }
                // The last translated module object carries the combined source into compilation.
                temp.CudaSourceCode = result.CudaSourceCode;

                if (replaceList != null) {
                    temp.CudaSourceCode = Replace(temp.CudaSourceCode, replaceList);
                }

                result = temp;

                result.Compile(eGPUCompiler.CudaNvcc, false);
                result.Serialize(SerializedResultFileName);
            }
            return result;
        }

        static string Replace(string sourceCode, Dictionary<string, string> replaceList) {
            return replaceList.Aggregate(sourceCode, (current, pair) => current.Replace(pair.Key, pair.Value));
        }
    }
}
