/*
 * Error records with a code, category, action, creation time and display texts per language, plus
 * simple action and category records kept in list wrappers. Each Error keeps its texts in
 * listTranslation, keyed by language ID. The text getters read the entry for
 * ListLanguages._nSelectedLanguage and otherwise fall back to the origin entry, creating that
 * entry from the error code name if it is missing. The text setters write only the origin entry,
 * and other languages are filled through SetTranslatedCustomDisplay and SetTranslatedDescription.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Resources;
using TELLERIO.Common.Definitions;

namespace TELLERIO.Common.Translation
{
    public class Error
    {
        public ErrorTable.enErrorCode m_ErrorCode;
        public ErrorTable.enErrorCat m_Category;
        public ErrorTable.enErrorAction m_OutOfOrder;
        public DateTime m_Time;
        /// <summary>
        /// If the selected language has no entry, the getter uses the origin entry. When that entry
        /// is missing too, it first adds one with the error code name as display text and an empty
        /// description. So a read can change the dictionary and returns the code name.
        /// </summary>
        public string m_DisplayCustom { get {
                if (listTranslation.ContainsKey(ListLanguages._nSelectedLanguage)) return listTranslation[ListLanguages._nSelectedLanguage].m_strCustomDisplay;
                else {
                    if (!listTranslation.ContainsKey((int)LanguageID._Origin)) listTranslation[(int)LanguageID._Origin] = new Translated(m_ErrorCode.ToString(), "");
                    return listTranslation[(int)LanguageID._Origin].m_strCustomDisplay;
                }    
            } set { 
                // Writing always targets the origin entry, never the selected language. A missing
                // origin entry is created with the new value and an empty description.
                if(!listTranslation.ContainsKey((int)LanguageID._Origin)) {
                    listTranslation[(int)LanguageID._Origin] = new Translated(value, "");
                }    

                /// Only exchange the string for display
                listTranslation[(int)LanguageID._Origin].m_strCustomDisplay = value;
            } }
        /// <summary>
        /// Indexes the origin entry directly, so it needs that entry to exist. The text-taking
        /// constructor or a prior set of m_DisplayCustom or m_Descr creates it.
        /// </summary>
        public string m_DisplayCustomOrg { get { return listTranslation[(int)LanguageID._Origin].m_strCustomDisplay; } }
        public string m_Descr { get { 
                if (listTranslation.ContainsKey(ListLanguages._nSelectedLanguage)) return listTranslation[ListLanguages._nSelectedLanguage].m_strDescription;
                else
                {
                    // Same fallback as m_DisplayCustom. A missing origin entry gets the code name
                    // as display text, and this getter then returns its empty description.
                    if (!listTranslation.ContainsKey((int)LanguageID._Origin)) listTranslation[(int)LanguageID._Origin] = new Translated(m_ErrorCode.ToString(), "");
                    return listTranslation[(int)LanguageID._Origin].m_strDescription;
                }
            } set {
                if (!listTranslation.ContainsKey((int)LanguageID._Origin)) {
                    // A missing origin entry takes the error code name as display text alongside
                    // the new description.
                    listTranslation[(int)LanguageID._Origin] = new Translated(m_ErrorCode.ToString(), value);
                }
                /// Only exchange the string for display
                listTranslation[(int)LanguageID._Origin].m_strDescription = value;
            } }
        public string m_DescrOrg { get { return listTranslation[(int)LanguageID._Origin].m_strDescription; } }
        public Definitions.Enums.HWTypes m_Vdev = Definitions.Enums.HWTypes.VDEV_BEST;
        public Definitions.Enums.HWDrivers m_Drv = Definitions.Enums.HWDrivers.HWD_NONE;
        public string m_strTextFromDriver;

        /// Container with all the translations.
        /// key    => ID of the language (number)
        /// value  => pointer to the translated structure
        public Dictionary<int, Translated> listTranslation;
        /// <summary>
        /// Both constructors set this to false.
        /// </summary>
        public bool m_bIsTranslated;

        public Error(ErrorTable.enErrorCode Code, ErrorTable.enErrorCat eCat, ErrorTable.enErrorAction eAction, string Display, string Descr)
        {
            listTranslation = new Dictionary<int, Translated>();
            // Save the current time (warning: need PC time)
            m_Time = DateTime.Now;

            m_ErrorCode = Code;
            m_Category = eCat;
            m_OutOfOrder = eAction;

            // Assigning through the properties creates the origin entry, so m_DisplayCustomOrg and
            // m_DescrOrg can be read afterwards.
            m_DisplayCustom = Display;
            m_Descr = Descr;
            m_bIsTranslated = false;

            // Placeholder shown until a driver supplies its own text.
            m_strTextFromDriver = "<null>";
        }
        public Error Clone()
        {
            Error e = new Error();

            e.m_ErrorCode = m_ErrorCode;
            e.m_Category =  m_Category;
            e.m_Descr = m_Descr;
            e.m_OutOfOrder = m_OutOfOrder;
            // The clone gets the current time rather than the source's time.
            e.m_Time = DateTime.Now;
            e.m_strTextFromDriver = m_strTextFromDriver;
            // Every entry is rebuilt as a new Translated object, so later edits to the clone's
            // texts do not reach the source. This loop also replaces the origin entry created by
            // the m_Descr assignment above.
            foreach (KeyValuePair<int, Translated> p in listTranslation)
            {
                e.listTranslation[p.Key] = new Translated(p.Value.m_strCustomDisplay, p.Value.m_strDescription);
            }
            return e;
        }
        /// <summary>
        /// Adds an entry with an empty description for a new language ID, or else replaces only the
        /// display text of the existing entry.
        /// </summary>
        public virtual void SetTranslatedCustomDisplay(int BL_ID, string text)
        {
            if (!listTranslation.ContainsKey(BL_ID)) listTranslation[BL_ID] = new Translated(text, "");
            else listTranslation[BL_ID].m_strCustomDisplay = text;
        }
        /// <summary>
        /// Mirrors SetTranslatedCustomDisplay: a new entry gets an empty display text, and an
        /// existing one keeps its display text.
        /// </summary>
        public virtual void SetTranslatedDescription(int BL_ID, string text)
        {
            if (!listTranslation.ContainsKey(BL_ID)) listTranslation[BL_ID] = new Translated("", text);
            else listTranslation[BL_ID].m_strDescription = text;
        }

        /// <summary>
        /// Leaves listTranslation empty. The first read of m_DisplayCustom or m_Descr then creates
        /// the origin entry from the error code name.
        /// </summary>
        public Error()
        {
            m_bIsTranslated = false;

            m_strTextFromDriver = "<null>";
            listTranslation = new Dictionary<int, Translated>();
        }

        /// <summary>
        /// One language's pair of texts, shared by reference through listTranslation.
        /// </summary>
        public class Translated
        {
            public string m_strCustomDisplay;
            public string m_strDescription;

            public Translated(string sCust, string sDescr)
            {
                m_strCustomDisplay = sCust;
                m_strDescription = sDescr;
            }
            public Translated()
            {

            }
        }

        /// <summary>
        /// Returns the display text for the selected language, with the same fallback and possible
        /// entry creation as m_DisplayCustom.
        /// </summary>
        public override string ToString()
        {
            return m_DisplayCustom;
        }
    }

    public class ErrorAction
    {
        public ErrorTable.enErrorAction BELA_ID;
        public string BELA_Desc;

        public ErrorAction(ErrorTable.enErrorAction id, string Descr)
        {
            BELA_ID = id;
            BELA_Desc = Descr;
        }
    }

    /// <summary>
    /// Add appends without checking for an existing ID, so duplicates are kept in insertion order.
    /// </summary>
    public class listErrorAction
    {
        public List<ErrorAction> rs;

        public listErrorAction()
        {
            rs = new List<ErrorAction>();

        }

        public void Add(ErrorTable.enErrorAction id, string Descr)
        {
           rs.Add(new ErrorAction(id, Descr));
       }
    }

    /// <summary>
    /// Pairs a category with the action given by bela_id.
    /// </summary>
    public class ErrorCategory
    {
        public ErrorTable.enErrorCat BELC_ID;
        public string BELC_Desc;
        public ErrorTable.enErrorAction BELA_ID;

        public ErrorCategory(ErrorTable.enErrorCat id, string Descr, ErrorTable.enErrorAction bela_id)
        {
            BELC_ID = id;
            BELC_Desc = Descr;
            BELA_ID = bela_id;
        }
    }

    public class listErrorCategory
    {
        public List<ErrorCategory> rs;

        public listErrorCategory()
        {
            rs = new List<ErrorCategory>();
        }

        /// <summary>
        /// Appends without checking for duplicate category IDs.
        /// </summary>
        public void Add(ErrorTable.enErrorCat id, string Descr, ErrorTable.enErrorAction bela_id)
        {
            rs.Add(new ErrorCategory(id, Descr,bela_id));
        }
    }
}
