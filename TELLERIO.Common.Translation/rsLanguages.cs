/*
 * Keeps the list of languages in memory and reads and writes translated texts in the
 * TextTranslation table. Each text is keyed by language id, type, form and line number. The shared
 * instance comes from db: the constructor stores itself in _Instance and then forces a language
 * reload, which fills ListLanguages or seeds the BaseLanguages table when it has fewer than three
 * rows. The static IsOK flag is set by that load, and the module fill and save methods return
 * without work while it is false. ExportLanguage and ImportLanguage move one language's texts to
 * and from XML through the nested t_type, t_form and t_line tree. Reading a missing line through
 * com_GetTextLine inserts it, with its default text, for every loaded language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELLERIO.Common.Tools;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using TELLERIO.Common.Definitions;
using static TELLERIO.Common.Definitions.Enums;
using System.Data.Entity;
using TELLERIO.Common.Translation.DbEntities;
using TELLERIO.Common.Imaging;

using System.Windows.Media;

namespace TELLERIO.Common.Translation
{
    public class rsLanguages
    {
        /// <summary>
        /// Holds the shared instance; the constructor assigns it, so the db getter only has to run
        /// the constructor.
        /// </summary>
        public static rsLanguages _Instance = null;


        /// <summary>
        /// Creates the instance on first use. The constructed object is discarded here because the
        /// constructor has already stored itself in _Instance.
        /// </summary>
        public static rsLanguages db
        {
            get
            {
                if (_Instance == null)
                    new rsLanguages();
                return _Instance;
            }
        }

        /// <summary>
        /// Returns whatever DatabaseHandler.GetConn yields on each access; the methods below call
        /// GetConn into a local instead.
        /// </summary>
        public static GlobalEntities dbe
        {
            get { return DatabaseHandler.GetConn(); }
        }

        /// <summary>
        /// Starts true. Set to false when the connection is null or loading the languages throws,
        /// and back to true by the next successful load.
        /// </summary>
        public static bool IsOK = true;

        /// <summary>
        /// Receives the out value of the seeding calls to com_InsertLanguage in com_GetLanguages.
        /// </summary>
        private bool bNew;


        /// <summary>
        /// Once true, com_GetLanguages() without forceReload returns the cached count. It is set
        /// before the database is touched, so a failed load also counts as loaded.
        /// </summary>
        private bool bIsLoaded = false;

        /// <summary>
        /// The instance is registered before the load, so any access to db during the load sees
        /// this object and does not build another one.
        /// </summary>
        public rsLanguages()
        {

            _Instance = this;
            com_GetLanguages(true);
        }

        /// <summary>
        /// Attached in ImportLanguage; it only writes to the console, and deserialization goes on
        /// past the unknown element.
        /// </summary>
        protected void serializer_UnknownNode(object sender, XmlNodeEventArgs e)
        {
            Console.WriteLine("Unknown Node:" + e.Name + "\t" + e.Text);
        }

        /// <summary>
        /// Same as above, for attributes the LanguageFile classes do not map.
        /// </summary>
        protected void serializer_UnknownAttribute(object sender, XmlAttributeEventArgs e)
        {
            System.Xml.XmlAttribute attr = e.Attr;
            Console.WriteLine("Unknown attribute " + attr.Name + "='" + attr.Value + "'");
        }

        /// <summary>
        /// XML shape: a Languagefile root holding Name and BL_ID, then t_types, t_forms and t_lines
        /// nested in turn. Import reads only the numeric tt_type, tt_form and tt_line ids and the
        /// Text; the Type and Form attributes are readable labels written by export.
        /// </summary>
        [XmlRoot("Languagefile", Namespace = "http://www.language-files.example",
IsNullable = false)]
        public class LanguageFile
        {
            public string Name;
            public int BL_ID;

            public List<t_type> t_types;
        }

        /// <summary>
        /// One translation type in the file. The parameterless constructor is for XmlSerializer;
        /// the other one also creates the empty form list that ExportLanguage fills.
        /// </summary>
        public class t_type
        {
            [XmlAttribute]
            public string Type;

            public int tt_type;
            public List<t_form> t_forms;

            /// <summary>
            /// Used by deserialization; t_forms is left for the serializer to set.
            /// </summary>
            public t_type()
            {
            }
            public t_type(int id, string name)
            {
                Type = name;
                tt_type = id;
                t_forms = new List<t_form>();
            }
        }
        /// <summary>
        /// One form within a type; its constructors follow the same pattern as t_type.
        /// </summary>
        public class t_form
        {
            [XmlAttribute]
            public string Form;

            public int tt_form;
            public List<t_line> t_lines;

            public t_form()
            {
            }
            public t_form(int id, string name)
            {
                Form = name;
                tt_form = id;
                t_lines = new List<t_line>();
            }
        }

        /// <summary>
        /// One text line: the line number and its text.
        /// </summary>
        public class t_line
        {
            public int tt_line;
            public string Text;

            public t_line()
            {
            }
            public t_line(int line, string text)
            {
                Text = text;
                tt_line = line;
            }
        }

        /// <summary>
        /// A copy of a TextTranslation row that is not tied to the context.
        /// com_GetTextTranslationDataTable hands it out and com_UpdateFromTable reads it back.
        /// </summary>
        public class TextTransPure
        {
            public int BL_ID { get; set; }
            public int TT_Type { get; set; }
            public int TT_Form { get; set; }
            public int TT_Line { get; set; }
            public string TT_Text { get; set; }
            public int? BM_ID { get; set; }
        }

        /// <summary>
        /// Export all translation to XML file
        /// </summary>
        public void ExportLanguage(int LanguageID, string language, string FullPath)
        {
            // The tree is built with one query for the distinct types, one per type for its forms,
            // and one per form for its rows, all for the given language.
            XmlSerializer serializer = new XmlSerializer(typeof(LanguageFile));

            // StreamWriter creates or overwrites FullPath before any query runs. The file is
            // closed only after Serialize.
            TextWriter writer = new StreamWriter(FullPath);
            LanguageFile lgFile = new LanguageFile();

            lgFile.Name = language;
            lgFile.BL_ID = LanguageID;

            var dbe = DatabaseHandler.GetConn();

            List<int> types = dbe.TextTranslation.Where(l => l.BL_ID == lgFile.BL_ID).Select(l => l.TT_Type).Distinct().ToList();

            lgFile.t_types = new List<t_type>();

            foreach (int type in types)
            {
                // An int with no matching enum member turns into its digits through ToString, so
                // unknown types still get a label.
                enTransTypes enType = (enTransTypes)type;

                t_type typePar = new t_type(type, enType.ToString());

                List<int> forms = dbe.TextTranslation.Where(f => f.BL_ID == lgFile.BL_ID && f.TT_Type == type).Select(f => f.TT_Form).Distinct().ToList();

                foreach (int tf in forms)
                {
                    t_form formPar;

                    // The label depends on the type. Balance forms become "Account" plus the id,
                    // so form 12 becomes "Account12". Enumerations and Errors use their own enums,
                    // and every other type uses enTransForms.
                    if (enType == enTransTypes.Balance)
                        formPar = new t_form(tf, "Account" + tf);
                    else if (enType == enTransTypes.Enumerations)
                        formPar = new t_form(tf, ((enTransEnums)tf).ToString());
                    else if (enType == enTransTypes.Errors)
                        formPar = new t_form(tf, ((ErrorTable.enErrorCode)tf).ToString());
                    else
                        formPar = new t_form(tf, ((enTransForms)tf).ToString());

                    // Every row of this form goes into the file, in the order the query returns
                    // them.
                    var list = dbe.TextTranslation.Where(l => l.BL_ID == lgFile.BL_ID && l.TT_Type == type && l.TT_Form == tf).ToList();
                    foreach (var tt in list)
                    {
                        formPar.t_lines.Add(new t_line(tt.TT_Line, tt.TT_Text));
                    }

                    typePar.t_forms.Add(formPar);
                }

                lgFile.t_types.Add(typePar);
            }

            // Writes the whole tree in one call, and the writer is closed afterwards.
            serializer.Serialize(writer, lgFile);
            writer.Close();
        }

        /// <summary>
        /// Import translation from export file, return an LanguageFile
        /// </summary>
        /// <param name="filepath">Path of the export file</param>
        /// <param name="newLanguageName">New language, need to create at database prior import</param>
        /// <param name="BL_ID">Internal ID of the new language</param>
        /// <param name="bContentOnly">Do not update database</param>
        /// <param name="msg">Out: return statistics</param>
        public LanguageFile ImportLanguage(string filepath, string newLanguageName, int BL_ID, bool bContentOnly, out string msg)
        {
            // Start time for the elapsed milliseconds reported in msg.
            int t = Environment.TickCount;

            XmlSerializer serializer = new XmlSerializer(typeof(LanguageFile));
            // Unknown nodes and attributes are logged rather than failing the import.
            serializer.UnknownNode += new XmlNodeEventHandler(serializer_UnknownNode);
            serializer.UnknownAttribute += new XmlAttributeEventHandler(serializer_UnknownAttribute);


            FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.Read);
            // DTDs are rejected and no resolver is set, so a file with a DOCTYPE throws and no
            // outside resources are fetched while parsing.
            LanguageFile tg = (LanguageFile)serializer.Deserialize(XmlReader.Create(fs, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
            // Until the database pass finishes, msg holds the file's Name; that is all a
            // bContentOnly caller gets.
            msg = tg.Name;
            fs.Close();

            // Preview mode: the parsed tree is returned and nothing is written.
            if (bContentOnly)
            {
                return tg;
            }

            int nTotalLineUpdated = 0;
            int nNotCreated = 0;
            int nUpdated = 0;

            foreach (var type in tg.t_types)
            {
                foreach (var form in type.t_forms)
                {
                    foreach (var line in form.t_lines)
                    {
                        // Writes under the BL_ID argument, not the file's BL_ID, so a file
                        // exported from one language can be loaded into another. The call goes
                        // through db rather than this.
                        int ret = rsLanguages.db.com_UpdateText(line.Text, BL_ID, type.tt_type, form.tt_form, line.tt_line);

                        // com_UpdateText returns a negative value on error, 0 for an update and 1
                        // for an insert. An insert is counted only in the total.
                        if (ret < 0)
                            nNotCreated++;
                        else if (ret == 0)
                            nUpdated++;

                        nTotalLineUpdated++;
                    }
                }
            }

            // "Created new" is the total minus the updates. For example, 10 lines with 7 updates
            // and 1 error report 10 records, 1 error and 3 created new.
            msg = string.Format("Update {0} records in {1} ms with {2} errors, {3} records created new", nTotalLineUpdated, Environment.TickCount - t, nNotCreated, nTotalLineUpdated - nUpdated);
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Info, msg);

            return tg;
        }








        #region LANGUAGE_PROCEDURES
        /// <summary>
        /// Check database is there are at least 3 languages (original, English and German)
        /// If not, create
        /// </summary>
        public int com_GetLanguages()
        {
            // Uses the cached list when the languages were already loaded.
            return com_GetLanguages(false);
        }

        public int com_GetLanguages(bool forceReload)
        {
            // Cache hit: no database access.
            if (bIsLoaded && !forceReload)
                return ListLanguages.Count;

            // The list is cleared before the connection is checked. If the connection is null, -1
            // is returned, the list stays empty, and later calls without a reload report 0.
            bIsLoaded = true;
            ListLanguages._List.Clear();

            var dbe = DatabaseHandler.GetConn();
            if (dbe == null)
            {
                IsOK = false;
                return -1;
            }

            try
            {
                // Reads every BaseLanguages row.
                var langList = dbe.BaseLanguages.ToList();

                // With two rows or fewer, the missing entries are inserted by count alone, in
                // order: _Origin, German, English, with order 0, 1 and 2. Rows already in the
                // table are not added to ListLanguages in this branch; only the ones inserted here
                // are. For example, one existing row leaves only German and English in the list.
                if (langList == null || langList.Count <= 2)
                {
                    if (langList.Count == 0)
                    {
                        com_InsertLanguage(LanguageID._Origin.ToString(), 0, out bNew);
                        com_InsertLanguage(LanguageID.German.ToString(), 1, out bNew);
                        com_InsertLanguage(LanguageID.English.ToString(), 2, out bNew);
                    }
                    else if (langList.Count == 1)
                    {
                        com_InsertLanguage(LanguageID.German.ToString(), 1, out bNew);
                        com_InsertLanguage(LanguageID.English.ToString(), 2, out bNew);
                    }
                    else if (langList.Count == 2)
                        com_InsertLanguage(LanguageID.English.ToString(), 2, out bNew);

                    // The error texts are stored only after seeding. com_TranslateErrorTable
                    // reaches com_AddLineOfText, whose com_GetLanguages() call hits the cache set
                    // above and walks the languages just inserted.
                    com_TranslateErrorTable();
                    rsBaseAccounts.db.GetBaseAccounts();
                }

                else
                {
                    // Normal path: each row is added with its order, plus a banner image when one
                    // is stored. A null BL_OrderUsage makes .Value throw; the catch below then
                    // sets IsOK to false.
                    foreach (var bL in langList)
                    {
                        if (bL.BL_Banner == null)
                            ListLanguages.Add(bL.BL_ID, bL.BL_OrderUsage.Value, bL.BL_Language);
                        else
                            ListLanguages.Add(bL.BL_ID, bL.BL_OrderUsage.Value, bL.BL_Language, DBImages.CreateFromJpegField(bL.BL_Banner));
                    }
                }
                // Reached only when loading or seeding did not throw.
                IsOK = true;
            }
            catch (Exception e)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), e);
                IsOK = false;
            }

            return ListLanguages.Count;
        }

        /// <summary>
        /// Insert a Language in BaseLanguages
        /// </summary>
        /// <param name="bNew">True if new Language entry</param>
        /// <returns>BL_ID of the new string</returns>
        public int com_InsertLanguage(string Language, int nOrder, out bool bNew)
        {
            // Returns the existing id, with bNew false, when the name is already in ListLanguages.
            // Only the in-memory list is checked, not the table.
            var dbe = DatabaseHandler.GetConn();

            LanguageDescr lg = ListLanguages.FindByLanguage(Language);  // check if the Language name already exists
            if (lg != null)
            {
                bNew = false;
                return lg.nLanguageID;
            }
            bNew = true;

            // This stays the id when the table is empty, because MAX over no rows gives a single
            // NULL.
            int nBL_ID = (int)LanguageID._Origin;

            try
            {
                // get the last  number+1
                var data = dbe.Database.SqlQuery<int?>("SELECT MAX(BL_ID) FROM BaseLanguages");

                // Only the first row of the result is read.
                foreach (int? bl in data.OfType<int?>())
                {
                    if (bl.HasValue) nBL_ID = bl.Value + 1;
                    break;
                }

                BaseLanguages Bl = new BaseLanguages();
                Bl.BL_ID = nBL_ID;
                Bl.BL_Language = Language;
                Bl.BL_OrderUsage = nOrder;

                dbe.BaseLanguages.Add(Bl);
                dbe.SaveChanges();
            }

            catch (Exception e)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), e);
                // 0 signals failure to the caller and keeps the language out of ListLanguages.
                nBL_ID = 0;
            }

            if (nBL_ID != 0)
                ListLanguages.Add(nBL_ID, nOrder, Language);

            return nBL_ID;
        }

        /// <summary>
        /// In terms of order of language output (English -> German or German -> English) and active language only
        /// </summary>
        public void com_UpdateLanguages()
        {
            // Writes the in-memory nOrderUsage of each loaded language back, one UPDATE per row.
            // The {0} and {1} placeholders are passed as SQL parameters. A failed row is logged
            // and the others still run.
            var dbe = DatabaseHandler.GetConn();
            foreach (var lang in ListLanguages._List.Values)
            {
                try
                {
                    dbe.Database.ExecuteSqlCommand("UPDATE BaseLanguages set BL_OrderUsage={0} where BL_ID={1}", lang.nOrderUsage, lang.nLanguageID);
                }
                catch (Exception e)
                {
                    Log.WriteExc(Log.GetCurrentMethod(this), e);
                }
            }
        }

        #endregion //PROCEDURES

        #region IMAGE_PROCEDURES

        public byte[] com_GetLanguageFlag(int BL_ID)
        {
            var dbe = DatabaseHandler.GetConn();

            byte[] image;

            try
            {
                // Returns null when no row matches or the banner is empty. Exceptions, including
                // more than one match, give the bytes of the built-in warning image instead.
                image = dbe.BaseLanguages.Where(img => img.BL_ID == BL_ID).Select(img => img.BL_Banner).SingleOrDefault();
            }
            catch (Exception e)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), e);
                BL_ID = 0;
                image = DBImages.GetJPEGBytes(TELLERIO.Common.Translation.Properties.Resources._2_Warning);
            }

            return image;
        }



        /// <summary>
        /// Loads the banner and decodes it. Any exception from either step yields the warning
        /// bitmap, so callers always get an ImageSource.
        /// </summary>
        public ImageSource com_GetLanguageImageSource(int BL_ID)
        {
            byte[] bytes;
            ImageSource img;

            try
            {
                bytes = com_GetLanguageFlag(BL_ID);

                img = DBImages.BitmapImageFromJpegBytes(bytes);
            }
            catch (Exception e)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), e);
                BL_ID = 0;
                img = DBImages.BitmapImageFromBitmap(TELLERIO.Common.Translation.Properties.Resources._2_Warning);
            }

            return img;
        }

        public void com_SetLanguageFlag(int BL_ID, byte[] jpeg)
        {
            var dbe = DatabaseHandler.GetConn();

            try
            {
                // If no row matches, bl is null; the exception from the next line is caught and
                // logged, and nothing is saved.
                BaseLanguages bl = dbe.BaseLanguages.Where(img => img.BL_ID == BL_ID).SingleOrDefault();
                bl.BL_Banner = jpeg;

                dbe.SaveChanges();
            }
            catch (Exception e)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), e);
            }
        }

        #endregion

        #region TEXT_PROCEDURES

        /// <summary>
        /// When a language has been inserted, use origin as template
        /// </summary>
        public void com_CreateLanguageTextes(int BL_ID_src, int BL_ID_dest)
        {
            // Copies every row of the source language to the destination language, keeping type,
            // form, line, text and BM_ID. All rows are saved in one SaveChanges, so an exception
            // there is logged and no copy is stored.
            var dbe = DatabaseHandler.GetConn();
            try
            {
                List<TextTranslation> srcList = dbe.TextTranslation.Where(tt => tt.BL_ID == BL_ID_src).ToList();
                foreach (TextTranslation t in srcList)
                {
                    TextTranslation dstLine = new TextTranslation();
                    dstLine.BL_ID = BL_ID_dest;
                    dstLine.BM_ID = t.BM_ID;
                    dstLine.TT_Form = t.TT_Form;
                    dstLine.TT_Line = t.TT_Line;
                    dstLine.TT_Text = t.TT_Text;
                    dstLine.TT_Type = t.TT_Type;

                    dbe.TextTranslation.Add(dstLine);
                }
                dbe.SaveChanges();
            }
            catch (Exception e)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), e);
            }
        }

        //Return number of textes
        public int com_GetTextesForModule(int nLanguage, int nType, int nForm, int nSubform, out TextList list)
        {

            // The list exists before the query, so on an exception the caller still gets it, empty
            // or partly filled.
            list = new TextList(nLanguage, nType, nForm);


            var dbe = DatabaseHandler.GetConn();

            try
            {
                List<TextTranslation> lines = dbe.TextTranslation.Where(
                    tt => tt.BL_ID == nLanguage &&
                    tt.TT_Type == nType &&
                    tt.TT_Form == nForm).ToList();

                foreach (TextTranslation tt in lines)
                {
                    // Rows are keyed by line number within the form.
                    list.Textes.Add(tt.TT_Line, tt.TT_Text);
                }
            }
            catch (Exception e)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), e);
            }

            return list.Textes.Count;
        }

        /// <summary>
        /// Add a line of text to a module, if this line does not already exists
        /// </summary>
        public int com_AddLineOfText(int nType, int nForm, int nLine, String Text)
        {
            int nUpdate = 0;
            // Makes sure ListLanguages is loaded; the cached list is used when present.
            com_GetLanguages();

            var dbe = DatabaseHandler.GetConn();
            // For each loaded language, the row with this exact key is inserted when it is
            // missing, with the same Text in every language. Each insert is saved by itself. For
            // example, three languages with the line already in one of them return 2.
            foreach (var kp in ListLanguages._List)
            {
                try
                {
                    List<TextTranslation> lines = dbe.TextTranslation.Where(
                        tt => tt.BL_ID == kp.Key &&
                        tt.TT_Type == nType &&
                        tt.TT_Form == nForm &&
                        tt.TT_Line == nLine).ToList();

                    if (lines == null || lines.Count == 0)
                    {
                        TextTranslation tt = new TextTranslation();
                        tt.BL_ID = kp.Key;
                        tt.TT_Form = nForm;
                        tt.TT_Line = nLine;
                        tt.TT_Text = Text;
                        tt.TT_Type = nType;
                        dbe.TextTranslation.Add(tt);
                        dbe.SaveChanges();
                        nUpdate++;
                    }
                }
                catch (Exception e)
                {
                    Log.WriteExc(Log.GetCurrentMethod(this), e);
                }
            }
            return nUpdate;
        }

        //Return 0 if update, 1 if insert new, <0 if error
        public int com_UpdateText(String TT_Text, int BL_ID, int TT_Type, int TT_Form, int TT_Line)
        {
            var dbe = DatabaseHandler.GetConn();

            try
            {
                // Only the first matching row is changed; the method returns right after saving
                // it.
                List<TextTranslation> line = dbe.TextTranslation.Where(
                    tt => tt.BL_ID == BL_ID &&
                    tt.TT_Type == TT_Type &&
                    tt.TT_Form == TT_Form &&
                    tt.TT_Line == TT_Line).ToList();
                foreach (TextTranslation tt in line)
                {
                    tt.TT_Text = TT_Text;
                    dbe.SaveChanges();
                    return 0;
                }

                // No row has this key, so a new one is inserted with BM_ID left at its default.
                TextTranslation newLine = new TextTranslation();
                newLine.BL_ID = BL_ID;
                newLine.TT_Form = TT_Form;
                newLine.TT_Line = TT_Line;
                newLine.TT_Text = TT_Text;
                newLine.TT_Type = TT_Type;
                dbe.TextTranslation.Add(newLine);
                dbe.SaveChanges();
                return 1;
            }

            catch (Exception e)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), e);
                // Covers both the update and the insert.
                return -1;
            }
        }

        //Return value in the right language, or default
        public string com_GetTextLine(int nLanguage, int nType, int nForm, int nSubform, int nLine, string Default)
        {
            // Returns the first matching row's text. On no row, or on an exception, it returns
            // Default and calls com_AddLineOfText, so the key is created in every language with
            // Default. A stored text of null also leads there, but then the rows exist and nothing
            // is inserted.
            string sOut = null;

            GlobalEntities dbe;
            List<TextTranslation> line;

            try
            {
                dbe = DatabaseHandler.GetConn();
                line = dbe.TextTranslation.Where(
                    tt => tt.BL_ID == nLanguage &&
                    tt.TT_Type == nType &&
                    tt.TT_Form == nForm &&
                    tt.TT_Line == nLine).ToList();
                foreach (TextTranslation tt in line)
                {
                    sOut = tt.TT_Text;
                    return sOut;
                }

            }
            catch (Exception e)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), e);
            }

            if (sOut == null)
            {
                sOut = Default;
                com_AddLineOfText(nType, nForm, nLine, Default);
            }

            return sOut;
        }

        /// <summary>
        /// Get a list for a specified language and type
        /// </summary>
        public int com_GetListForLanguageAndType(int nLanguageID, int nType, ref List<TextItem> list)
        {
            int nNbr = 0;

            // The caller's list is emptied first. On an exception it keeps the rows added before
            // the failure, and the returned count matches them.
            list.Clear();

            try
            {
                var dbe = DatabaseHandler.GetConn();
                List<TextTranslation> textes = dbe.TextTranslation.Where(
                    tt => tt.BL_ID == nLanguageID &&
                    tt.TT_Type == nType).ToList();
                foreach (TextTranslation tt in textes)
                {
                    list.Add(new TextItem(tt.BL_ID, tt.TT_Type, tt.TT_Form, tt.TT_Line, tt.TT_Text, 0));
                    nNbr++;
                }
            }
            catch (Exception e)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), e);
            }

            return nNbr;
        }

        /// <summary>
        /// Translate the ErroTable using the db data
        /// </summary>
        public int com_TranslateErrorTable()
        {
            int nNewError = 0;
            // The error table is rebuilt first, then each entry is synced to the database and
            // stored as text.
            ErrorTable.Init();
            string sCustom, Descr;

            var dbe = DatabaseHandler.GetConn();

            foreach (var kp in ErrorTable.tableErrors)
            {
                Error e = kp.Value;
                if (e.m_DisplayCustom.Length > 63)
                    sCustom = e.m_DisplayCustom.Substring(0, 63);
                else
                    sCustom = e.m_DisplayCustom;

                Descr = e.m_Descr.Replace("'", "-");

                dbe.CheckErrorTable((int)e.m_ErrorCode, (int)e.m_Category, (int)e.m_OutOfOrder, sCustom, Descr);

                int nType = (int)enTransTypes.Errors;
                int nForm = (int)kp.Key;   // e.m_ErrorCode
                com_AddLineOfText(nType, nForm, 1, e.m_DisplayCustom);
                // An error counts as new when its description line was inserted for at least one
                // language.
                if (com_AddLineOfText(nType, nForm, 2, e.m_Descr) > 0) nNewError++;

            }

            // The translation is marked dirty only when a new description line was inserted.
            if (nNewError > 0)
                ErrorTable.SetTranslationDirty();


            return nNewError;
        }

        public List<TextTransPure> com_GetTextTranslationDataTable(int nLanguageID, int nType)
        {
            var dbe = DatabaseHandler.GetConn();
            List<TextTranslation> dt = null;

            List<TextTransPure> lst = new List<TextTransPure>();
            TextTransPure line;

            try
            {
                // Copies the rows of one language and type into TextTransPure. On an exception the
                // list holds the rows copied so far.
                dt = dbe.TextTranslation.Where(tt => tt.BL_ID == nLanguageID && tt.TT_Type == nType).ToList();
                foreach (TextTranslation tt in dt)
                {
                    line = new TextTransPure();
                    line.BL_ID = tt.BL_ID;
                    line.BM_ID = tt.BM_ID;
                    line.TT_Form = tt.TT_Form;
                    line.TT_Line = tt.TT_Line;
                    line.TT_Type = tt.TT_Type;
                    line.TT_Text = tt.TT_Text;
                    lst.Add(line);
                }
            }
            catch (Exception e)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), e);
            }

            return lst;

        }

        public void com_UpdateFromTable(List<TextTransPure> dt)
        {
            GlobalEntities dbe = DatabaseHandler.GetConn();
            try
            {
                foreach (var tt in dt)
                {
                    // Each item is matched on its full key, and only TT_Text is changed. A missing
                    // row (null) or a duplicate makes this throw. Since SaveChanges comes after
                    // the loop, none of the items is then saved.
                    TextTranslation t = dbe.TextTranslation.Where(tt1 => tt.BL_ID == tt1.BL_ID && tt.TT_Type == tt1.TT_Type && tt.TT_Form == tt1.TT_Form && tt.TT_Line == tt1.TT_Line).SingleOrDefault();
                    t.TT_Text = tt.TT_Text;
                }
                dbe.SaveChanges();
            }
            catch (Exception e)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), e);
            }
        }



        /// <summary>
        /// For all Language, fill text
        /// </summary>
        public void com_FillModuleText(ref ModuleLangugeList list)
        {
            // Same as the overload below, including the _Origin language.
            com_FillModuleText(ref list, false);
        }
        public void com_FillModuleText(ref ModuleLangugeList list, bool bNoDefault)
        {
            // Does nothing when the last language load failed.
            if (!IsOK)
                return;

            // Keyed by line number only, so a line found in any language counts once.
            Dictionary<int, bool> alreadyTranslated = new Dictionary<int, bool>();
            int lineCounter = 0;



            foreach (var tl in list._Dic.Values)
            {
                // Taken before records are added. Only the value from the last TextList visited is
                // left for the check below.
                lineCounter = tl.Textes.Count;

                if (bNoDefault)
                {
                    // With bNoDefault, the _Origin language is neither read from the database nor
                    // counted.
                    if (tl.Language == (int)LanguageID._Origin)
                        continue;
                }

                try
                {
                    var dbe = DatabaseHandler.GetConn();
                    List<TextTranslation> textes = dbe.TextTranslation.Where(
                        tt => tt.BL_ID == tl.Language &&
                        tt.TT_Type == tl.Type &&
                        tt.TT_Form == tl.Form).ToList();

                    foreach (TextTranslation tt in textes)
                    {
                        // Database text is merged into the list through AddRecord.
                        list.AddRecord(tt.BL_ID, tt.TT_Type, tt.TT_Form, tt.TT_Line, tt.TT_Text);
                        alreadyTranslated[tt.TT_Line] = true;
                    }
                }
                catch (Exception e)
                {
                    Log.WriteExc(Log.GetCurrentMethod(this), e);
                }
            }

            // The whole module is rewritten when the counts differ. For example, a last list with
            // 5 lines against 3 distinct stored line numbers gives 5 ≠ 3, so it is saved.
            if (lineCounter != alreadyTranslated.Count)
            {
                com_SaveModuleText(list, alreadyTranslated);
            }
        }

        /// <summary>
        /// For all languages, all type and form of the translation file, output a list
        /// </summary>
        public void com_FillModuleText(out ModuleLangugeList list, int TransType, int TransForm)
        {
            // fill with a new structure a list of all textes of each language
            list = new ModuleLangugeList(TransType, TransForm, true);

            try
            {
                var dbe = DatabaseHandler.GetConn();

                // One query per loaded language. The inner catch logs a failed language and the
                // others are still read.
                foreach (var kp in ListLanguages._List)
                {
                    try
                    {
                        List<TextTranslation> textes = dbe.TextTranslation.Where(
                            tt => tt.BL_ID == kp.Key &&
                            tt.TT_Type == TransType &&
                            tt.TT_Form == TransForm).ToList();

                        foreach (TextTranslation tt in textes)
                        {
                            list.AddRecord(tt.BL_ID, tt.TT_Type, tt.TT_Form, tt.TT_Line, tt.TT_Text);
                        }
                    }
                    catch (Exception e)
                    {
                        Log.WriteExc(Log.GetCurrentMethod(this), e);
                    }
                }
            }
            catch (Exception e)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), e);
            }
        }


        public void com_SaveModuleText(ModuleLangugeList list, Dictionary<int, bool> AlreadyTranslated = null)
        {
            if (!IsOK)
                return;

            var dbe = DatabaseHandler.GetConn();
            bool bSaved = true;
            // The delete and all inserts share one transaction, so a failed save also undoes the
            // delete.
            var tr = dbe.Database.BeginTransaction();

            // Removes the rows of this type and form in every language, not only those in the
            // list.
            dbe.Database.ExecuteSqlCommand("DELETE FROM TextTranslation where TT_Type={0} and TT_Form={1}", list._Type, list._nForm);

            // Each language's Textes is inserted and saved with its own SaveChanges. For example,
            // 2 languages with 4 lines each give 8 new rows and one commit.
            foreach (var kpList in list._Dic)
            {
                try
                {
                    var dict = kpList.Value.Textes;
                    foreach (var kpD in dict)
                    {
                        try
                        {
                            TextTranslation tt = new TextTranslation();
                            tt.BL_ID = kpList.Key;
                            tt.TT_Type = list._Type;
                            tt.TT_Form = list._nForm;
                            tt.TT_Line = kpD.Key;
                            tt.TT_Text = kpD.Value;

                            dbe.TextTranslation.Add(tt);
                        }
                        catch (Exception e)
                        {
                            Log.WriteExc(Log.GetCurrentMethod(this), e);
                        }
                    }
                    dbe.SaveChanges();
                }
                catch (Exception e)
                {
                    Log.WriteExc(Log.GetCurrentMethod(this), e);
                    bSaved = false;
                }

            }
            // Commits only if every language saved; otherwise everything since BeginTransaction is
            // rolled back.
            if (bSaved) tr.Commit(); else tr.Rollback();
        }

        public void com_DeleteAllLines(int lang, int type, int form)
        {
            try
            {
                var dbe = DatabaseHandler.GetConn();
                // Deletes one language's rows for a type and form directly, with no transaction.
                dbe.Database.ExecuteSqlCommand("DELETE FROM TextTranslation where BL_ID={0} and TT_Type={1} and TT_Form={2}", lang, type, form);
            }
            catch (Exception e)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), e);
            }
        }

        /// <summary>
        /// Load only the textes in selected language
        /// </summary>
        public void com_GetErrorText(ref Error err, bool ForceReload = false)
        {
            // Texts already loaded are kept unless ForceReload is set.
            if (err.m_bIsTranslated && !ForceReload)
                return;

            int errCode = (int)err.m_ErrorCode;

            try
            {
                var dbe = DatabaseHandler.GetConn();
                // Only the selected language's Errors rows for this code are read.
                List<TextTranslation> textes = dbe.TextTranslation.Where(
                    tt => tt.BL_ID == ListLanguages._nSelectedLanguage &&
                    tt.TT_Type == (int)enTransTypes.Errors &&
                    tt.TT_Form == errCode).ToList();

                foreach (TextTranslation tt in textes)
                {
                    // A row is applied only while its language is active.
                    if (!ListLanguages.IsActiveLanguage(tt.BL_ID))
                        continue;

                    switch (tt.TT_Line)
                    {
                        case 1: err.SetTranslatedCustomDisplay(tt.BL_ID, tt.TT_Text); break;
                        case 2: err.SetTranslatedDescription(tt.BL_ID, tt.TT_Text); break;
                    }
                }
            }
            catch (Exception e)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), e);
            }
            // Set even when the query threw, so later calls without ForceReload do not retry.
            err.m_bIsTranslated = true;
        }


        #endregion



    }
}
