/*
 * Static cache mapping a numeric card prefix to a bank code. AddPan fills it and sets Valid.
 * GetBLZ answers from the cache, or else stores a built-in value for a few prefixes, or 11111111
 * for any other, and returns it, so later lookups hit the cache. CreditCard.BankCode relies on
 * that placeholder.
 */
using System.Collections.Generic;

namespace TELLERIO.Common.Translation
{
    /// <summary>
    /// Holt aus der Tabelle die BankleitzahlZENTRALVON der Ziehenden Bank aus dem Dict dicPan
    /// Ergänzt die Tabelle wenn die Karte unbekannt ist
    /// </summary>
    public class PanBlz
    {
        public static Dictionary<int, int> dicPan = new Dictionary<int, int>();
        /// <summary>
        /// int.Parse throws on non-numeric input; an existing key is overwritten.
        /// </summary>
        public static void AddPan(string Pan, string BLZ)
        {
            int key = int.Parse(Pan);
            int data = int.Parse(BLZ);
            AddPan(key, data);
        }
        public static void AddPan(int Pan, int BLZ)
        {
            dicPan[Pan] = BLZ;
            Valid = true;
        }
        /// <summary>
        /// Set only by AddPan; entries that GetBLZ adds leave it unchanged.
        /// </summary>
        public static bool Valid { get; set; }
        public static string GetBLZ(int Pan)
        {
            // ToString("D") gives the plain digits, without padding.
            if (dicPan.ContainsKey(Pan))
                return dicPan[Pan].ToString("D");

            switch (Pan)
            {
                case 85026:
                    dicPan[85026] = 55190000;
                    break;
                case 55561:
                    dicPan[55561] = 55350010;
                    break;
                case 96011:
                    dicPan[96011] = 68290000;
                    break;
                case 96006:
                    dicPan[96006] = 66690000;
                    break;
                case 86006:
                    dicPan[86006] = 66690000;
                    break;
                case 55434:
                    dicPan[55434] = 54550010;
                    break;
                default:
                    dicPan[Pan] = 11111111; // unknown
                    break;
            }
            return dicPan[Pan].ToString("D");
        }
    }

}
