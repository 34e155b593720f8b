using System;
using System.Threading;

namespace Ralneno.Tests
{
    static class Wait
    {
        /// <summary>Waits up to the given time for the condition; true once it holds.</summary>
        public static bool For(Func<bool> condition, int ms = 10000)
        {
            int end = Environment.TickCount + ms;
            while (!condition())
            {
                if (Environment.TickCount > end) return false;
                Thread.Sleep(50);
            }
            return true;
        }
    }
}
