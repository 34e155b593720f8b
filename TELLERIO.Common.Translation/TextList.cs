using System.Collections.Generic;

namespace TELLERIO.Common.Translation
{
    /// <summary>
    /// Kinds of translated texts (TextTranslation.TT_Type).
    /// </summary>
    public enum enTransTypes
    {
        Forms = 0,
        Errors = 1,
        Balance = 2,
        Enumerations = 3
    }

    /// <summary>
    /// Forms whose texts are translated (TT_Form of enTransTypes.Forms).
    /// </summary>
    public enum enTransForms
    {
        Main = 0
    }

    /// <summary>
    /// Enumerations whose names are translated (TT_Form of enTransTypes.Enumerations).
    /// </summary>
    public enum enTransEnums
    {
        enLogLevel = 0
    }

    /// <summary>
    /// The lines of text of one module (type and form) in one language, by line number.
    /// </summary>
    public class TextList
    {
        public int Language;
        public int Type;
        public int Form;
        /// <summary>
        /// Keyed by line number, so assigning to an existing line replaces its text.
        /// </summary>
        public Dictionary<int, string> Textes = new Dictionary<int, string>();

        public TextList(int language, int type, int form)
        {
            Language = language;
            Type = type;
            Form = form;
        }
    }

    /// <summary>
    /// One line of text of a language.
    /// </summary>
    public class TextItem
    {
        public int BL_ID;
        public int TT_Type;
        public int TT_Form;
        public int TT_Line;
        public string TT_Text;
        public int BM_ID;

        public TextItem(int bl_id, int type, int form, int line, string text, int bm_id)
        {
            BL_ID = bl_id;
            TT_Type = type;
            TT_Form = form;
            TT_Line = line;
            TT_Text = text;
            BM_ID = bm_id;
        }
    }

    /// <summary>
    /// The texts of one module (type and form) in every language, by language id.
    /// </summary>
    public class ModuleLangugeList
    {
        public int _Type;
        public int _nForm;
        public Dictionary<int, TextList> _Dic = new Dictionary<int, TextList>();

        /// <summary>
        /// With bAllLanguages, every language now in ListLanguages._List gets an empty TextList, so
        /// a language without any stored rows still has an entry in _Dic.
        /// </summary>
        public ModuleLangugeList(int type, int form, bool bAllLanguages)
        {
            _Type = type;
            _nForm = form;
            if (bAllLanguages)
                foreach (int id in ListLanguages._List.Keys)
                    _Dic[id] = new TextList(id, type, form);
        }

        /// <summary>
        /// The language's TextList is created on first use, and only then are type and form used. A
        /// repeated line overwrites the earlier text instead of throwing.
        /// </summary>
        public void AddRecord(int language, int type, int form, int line, string text)
        {
            if (!_Dic.ContainsKey(language))
                _Dic[language] = new TextList(language, type, form);
            _Dic[language].Textes[line] = text;
        }
    }
}
