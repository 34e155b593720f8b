using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace TELLERIO.Common.Translation
{
    /// <summary>
    /// The languages every installation has, in the order they are created (BL_ID from 1032 on).
    /// </summary>
    public enum LanguageID
    {
        _Origin = 1032,
        German = 1033,
        English = 1034
    }

    /// <summary>
    /// A language of BaseLanguages.
    /// </summary>
    public class LanguageDescr
    {
        public int nLanguageID;
        public int nOrderUsage;
        public string strLanguage;
        public Bitmap Banner;

        public LanguageDescr(int id, int order, string language, Bitmap banner)
        {
            nLanguageID = id;
            nOrderUsage = order;
            strLanguage = language;
            Banner = banner;
        }
    }

    /// <summary>
    /// The loaded languages by BL_ID, and the one selected for output.
    /// </summary>
    public static class ListLanguages
    {
        public static Dictionary<int, LanguageDescr> _List = new Dictionary<int, LanguageDescr>();
        public static int _nSelectedLanguage = (int)LanguageID._Origin;

        public static int Count
        {
            get { return _List.Count; }
        }

        public static void Add(int id, int order, string language, Bitmap banner = null)
        {
            _List[id] = new LanguageDescr(id, order, language, banner);
        }

        public static LanguageDescr FindByLanguage(string language)
        {
            return _List.Values.FirstOrDefault(l => l.strLanguage == language);
        }

        public static bool IsActiveLanguage(int id)
        {
            return _List.ContainsKey(id);
        }
    }
}
