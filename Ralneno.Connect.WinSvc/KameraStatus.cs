/*
 * Keeps a shared, name-keyed table of simulated cameras: Create empties it and adds "Kamera 1" and
 * "Kamera 2", numbered 1 and 2. Get throws KeyNotFoundException for any other name.
 */
using System;
using System.Collections.Generic;

namespace Ralneno.Connect
{
    /// <summary>
    /// Simulated camera of the test mode, by name.
    /// </summary>
    public class KameraStatus : CamState
    {
        public static Dictionary<String, KameraStatus> dic = new Dictionary<String, KameraStatus>();

        public static void Create()
        {
            dic.Clear();
            for (int i = 1; i <= 2; i++)
            {
                KameraStatus k = new KameraStatus();
                k.Number = i;
                k.Name = "Kamera " + i;
                dic[k.Name] = k;
            }
        }

        public static KameraStatus Get(String name)
        {
            return dic[name];
        }
    }
}
