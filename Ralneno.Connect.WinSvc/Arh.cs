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
        public static IARHplugin ptrPlugin;

        public static void LoadInterface(enARHplugin toi)
        {
            if (ptrPlugin != null)
            {
                return;
            }
            try
            {
                string codeBase = Assembly.GetExecutingAssembly().Location;
                System.IO.FileInfo fiMyInfo = new System.IO.FileInfo(codeBase);
                codeBase = fiMyInfo.DirectoryName;
                if (toi == enARHplugin.PD)
                {
                    ptrPlugin = LoadAssembly(codeBase + "\\Ralneno.Connect.ArhPD.DLL");
                }
                else if (toi == enARHplugin.FF)
                {
                    ptrPlugin = LoadAssembly(codeBase + "\\Ralneno.Connect.ArhFF.DLL");
                }
                else if (toi == enARHplugin.VEGA)
                {
                    ptrPlugin = LoadAssembly(codeBase + "\\Ralvinex.Plugin.DLL");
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
                    {
                        return (IARHplugin)Activator.CreateInstance(type);
                    }
                }
            }
            throw new Exception("Invalid DLL, Interface not found!");
        }
    }
}
