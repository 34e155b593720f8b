/*
 * Loads one plugin that implements IARHplugin from a DLL next to the running assembly and keeps it
 * in a static field for the rest of the process. LoadInterface picks the file by plugin type and
 * passes it to LoadAssembly, which returns an instance of the first matching class.
 */
namespace Ralneno.Connect
{
    using TELLERIO.Common.CommonInterfaces;
    using static TELLERIO.Common.Definitions.Enums;
    using TELLERIO.Common.Tools;
    using Ralneno.Connect;
    using System;
    using System.Linq;
    using System.Reflection;

    public class Arh
    {
        /// <summary>
        /// Stays null until a load succeeds. Once it is set, every later LoadInterface call returns
        /// at once, whatever type it asks for.
        /// </summary>
        public static IARHplugin ptrPlugin;

        public static void LoadInterface(enARHplugin pluginType)
        {
            if (ptrPlugin != null)
            {
                return;
            }
            // Any load failure, including a missing file or a DLL without a matching class, is
            // only written to the console. ptrPlugin then stays null, so a later call can try
            // again.
            try
            {
                string pluginDir = new System.IO.FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName;
                if (pluginType == enARHplugin.PD)
                {
                    ptrPlugin = LoadAssembly(pluginDir + "\\Ralneno.Connect.ArhPD.DLL");
                }
                else if (pluginType == enARHplugin.FF)
                {
                    ptrPlugin = LoadAssembly(pluginDir + "\\Ralneno.Connect.ArhFF.DLL");
                }
                else if (pluginType == enARHplugin.VEGA)
                {
                    ptrPlugin = LoadAssembly(pluginDir + "\\Ralvinex.Plugin.DLL");
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message);
            }
        }

        private static IARHplugin LoadAssembly(string assemblyPath)
        {
            var pluginAssembly = Assembly.LoadFile(assemblyPath);
            foreach (Type type in pluginAssembly.GetTypes())
            {
                if (type.IsClass && type.GetInterfaces().Contains(typeof(IARHplugin)))
                {
                    return (IARHplugin)Activator.CreateInstance(type);
                }
            }
            throw new Exception("Invalid DLL, Interface not found!");
        }
    }
}
