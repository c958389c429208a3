/*
 * Resolves assemblies the runtime cannot find by loading them from resources embedded in the
 * executing assembly. Attach subscribes ResolveAssembly to the current AppDomain's AssemblyResolve
 * event once. Each request first reuses an already loaded assembly with the same name and culture.
 * Otherwise it maps the lower-cased simple name, prefixed by any culture, to a resource name,
 * inflates that resource when its name ends in ".compressed", and loads it, with symbols when a
 * symbol resource exists. Names that resolve to nothing are cached under a lock so later requests
 * return null at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading;

namespace Costura
{
    static class AssemblyLoader
    {
        /// <summary>
        /// Guards nullCache, because AssemblyResolve can be raised on several threads at the same
        /// time.
        /// </summary>
        static object nullCacheLock = new object();
        /// <summary>
        /// Full requested names for which no embedded resource was found; only whether a key is
        /// present matters, not its value.
        /// </summary>
        static Dictionary<string, bool> nullCache = new Dictionary<string, bool>();
        /// <summary>
        /// Maps a lookup key built by ReadFromEmbeddedResources to a manifest resource name; it is
        /// filled once, in the static constructor, and only read afterwards.
        /// </summary>
        static Dictionary<string, string> assemblyNames = new Dictionary<string, string>();
        /// <summary>
        /// Uses the same key scheme for symbol resources; nothing is added to it here, so those
        /// lookups find nothing and assemblies load without symbols.
        /// </summary>
        static Dictionary<string, string> symbolNames = new Dictionary<string, string>();

        static AssemblyLoader()
        {
            assemblyNames.Add("audiometercore", "costura.audiometercore.dll.compressed");
            assemblyNames.Add("autoaudiometerinterface", "costura.autoaudiometerinterface.dll.compressed");
            assemblyNames.Add("calibrationui", "costura.calibrationui.dll.compressed");
            assemblyNames.Add("commontools", "costura.commontools.dll.compressed");
            assemblyNames.Add("communicationtools", "costura.communicationtools.dll.compressed");
            assemblyNames.Add("costura", "costura.costura.dll.compressed");
            assemblyNames.Add("dotnetreactor", "costura.dotnetreactor.dll.compressed");
            assemblyNames.Add("ftdihubcommunication", "costura.ftdihubcommunication.dll.compressed");
            assemblyNames.Add("generalhardware", "costura.generalhardware.dll.compressed");
            assemblyNames.Add("generalsuiteandmoduleinterface", "costura.generalsuiteandmoduleinterface.dll.compressed");
            assemblyNames.Add("hardwareinterfaces", "costura.hardwareinterfaces.dll.compressed");
            assemblyNames.Add("hardwaretools", "costura.hardwaretools.dll.compressed");
            assemblyNames.Add("iacommoncontrols", "costura.iacommoncontrols.dll.compressed");
            assemblyNames.Add("iagraph", "costura.iagraph.dll.compressed");
            assemblyNames.Add("licenseinterface", "costura.licenseinterface.dll.compressed");
            assemblyNames.Add("marshardware", "costura.marshardware.dll.compressed");
            assemblyNames.Add("Secure.iacommoncontrols.resources", "costura.Secure.iacommoncontrols.resources.dll.compressed");
            assemblyNames.Add("sharpcompress", "costura.sharpcompress.dll.compressed");
            assemblyNames.Add("standardcommunication", "costura.standardcommunication.dll.compressed");
            assemblyNames.Add("usbcommunication", "costura.usbcommunication.dll.compressed");
            assemblyNames.Add("xmlhelper", "costura.xmlhelper.dll.compressed");
        }

        /// <summary>
        /// Maps a null culture to an empty string so it compares equal to a neutral culture, whose
        /// Name is also empty.
        /// </summary>
        static string CultureToString(CultureInfo culture)
        {
            if (culture == null)
            {
                return "";
            }
            return culture.Name;
        }

        /// <summary>
        /// Scans every loaded assembly for the same simple name and culture, ignoring case; version
        /// and public key token are not compared, so any loaded version matches.
        /// </summary>
        static Assembly ReadExistingAssembly(AssemblyName name)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var assembly in assemblies)
            {
                var assemblyName = assembly.GetName();
                if (string.Equals(assemblyName.Name, name.Name, StringComparison.InvariantCultureIgnoreCase) && string.Equals(CultureToString(assemblyName.CultureInfo), CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase))
                {
                    return assembly;
                }
            }

            return null;
        }

        static void CopyTo(Stream source, Stream destination)
        {
            // Copies through an 81920-byte buffer until Read returns 0, which signals end of
            // stream.
            var array = new byte[81920];
            int count;
            while ((count = source.Read(array, 0, array.Length)) != 0)
            {
                destination.Write(array, 0, count);
            }
        } 	

        static Stream LoadStream(string fullName)
        {
            var current = Assembly.GetExecutingAssembly();
            // Inflates the whole deflate payload into a MemoryStream and rewinds it to 0, so
            // callers can read from the start and rely on Length once the resource and deflate
            // streams are disposed.
            if (fullName.EndsWith(".compressed"))
            {
                using (var stream = current.GetManifestResourceStream(fullName))
                using (var deflateStream = new DeflateStream(stream, CompressionMode.Decompress))
                {
                    var memStream = new MemoryStream();
                    CopyTo(deflateStream, memStream);
                    memStream.Position = 0;
                    return memStream;
                }
            }

            return current.GetManifestResourceStream(fullName);
        }

        static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
        {
            string resourceName;
            if (resourceNames.TryGetValue(name, out resourceName))
            {
                return LoadStream(resourceName);
            }
            // A key with no entry yields null, which callers treat as "not embedded".
            return null;
        } 		

        static byte[] ReadStream(Stream stream)
        {
            // The buffer is sized from stream.Length, so the stream must support Length, as the
            // MemoryStream and manifest resource streams here do.
            var buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            return buffer;
        }

        static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
        {
            var fileName = requestedAssemblyName.Name.ToLowerInvariant();
            if (requestedAssemblyName.CultureInfo != null && !string.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name))
            {
                fileName = requestedAssemblyName.CultureInfo.Name + '.' + fileName;
            }
	        
            byte[] assemblyData;
            using (var stream = LoadStream(assemblyNames, fileName))
            {
                if (stream == null)
                {
                    return null;
                }
                assemblyData = ReadStream(stream);
            }
            // Symbols are optional; when present they are passed together with the image so the
            // loaded assembly carries them.
            using (var stream = LoadStream(symbolNames, fileName))
            {
                if (stream != null)
                {
                    var symbolData = ReadStream(stream);
                    return Assembly.Load(assemblyData, symbolData);
                }
            }
            return Assembly.Load(assemblyData);
        }

        public static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
        {
            // Returns at once for names that have already failed, which avoids a fresh scan and
            // resource lookup on every repeated request.
            lock (nullCacheLock)
            {
                if (nullCache.ContainsKey(e.Name))
                {
                    return null;
                }
            }

            var requestedAssemblyName = new AssemblyName(e.Name);
            var existingAssembly = ReadExistingAssembly(requestedAssemblyName);
            if (existingAssembly != null)
            {
                return existingAssembly;
            }
            
            var assembly = ReadFromEmbeddedResources(assemblyNames, symbolNames, requestedAssemblyName);
            if (assembly == null)
            {
                lock (nullCacheLock)
                {
                    nullCache[e.Name] = true;
                }

                // On a miss, a Retargetable name is passed back to Assembly.Load by name; any
                // other miss returns null and leaves resolution to other handlers or the runtime.
                if ((requestedAssemblyName.Flags & AssemblyNameFlags.Retargetable) != 0)
                {
                    return Assembly.Load(requestedAssemblyName);
                }
            }

            return assembly;
        }

        static int isAttached;

        public static void Attach()
        {
            // Interlocked.Exchange sets the flag and returns its previous value, so only the first
            // caller subscribes, even when calls run concurrently.
            if (Interlocked.Exchange(ref isAttached, 1) == 1)
            {
                return;
            }

            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        }
    }
}
