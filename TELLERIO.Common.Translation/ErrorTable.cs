/*
 * Maps each error code to a shared Error record holding its category, action and two texts, and
 * serves lookups from that one static dictionary. GetError finds or creates the entry for a code,
 * hands it to rsLanguages.db.com_GetErrorText with the reload flag, and returns the result. The
 * int overloads first check the number against the enum and route undefined values to E_UNKNOWN
 * for errors or to None for actions. Entries added by GetError stay in the table for the life of
 * the process, and SetTranslationDirty, also reached through Init, clears the translated flag on
 * every entry present when it runs. A key listed twice in the initializer would make Add throw
 * while the type is first initialized, so each code must appear once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// \file		ErrorTable.cs
/// \brief
/// Error table is used to get the error code and corresponding error message (text) of a specific event.
///
/// In a normal way of programming, functions of the same class will not touch the text field directly,
///	instead, they call GetError() to get the result message.
/// This design gives the meaning of independence. Independent functions can be combined easier when we compile them.
/// [Two versions for GetError()]
/// Two versions of GetError() can be called. One takes the enum as the input and the other takes the int as the input.
/// You can call the first version, which takes the enum as the input, to get the desired messages.
/// The second version is for setting a break point easier when compiling.

namespace TELLERIO.Common.Translation
{
    // ========== [ErrorTable] ==========

    /*This table is designed using the initializer list*/
    public partial class ErrorTable
    {
        /*[Note]
         * Here we use the keyword “static” for this mapping is static . It will not
         * change from one instance to another instance
         * [/Note]*/
        private static Dictionary<enErrorCode, Error> _tableErrors = new Dictionary<enErrorCode, Error>
        {
            //--- Error Routines Table ---
			{	enErrorCode.E_NAMEDUPLICATION			,	new Error(	enErrorCode.E_NAMEDUPLICATION		,	enErrorCat.EC00_NotAssigned	,	enErrorAction.None			,	"NameDuplication"				,	"N/A"		)},		
			{	enErrorCode.E_EMPTYSOURCETEXT			,	new Error(	enErrorCode.E_EMPTYSOURCETEXT		,	enErrorCat.EC00_NotAssigned	,	enErrorAction.None			,	"EmptySourceText"				,	"N/A"		)},		


            {	enErrorCode.E_INCONSISTENT_AMOUNT					,	new Error(	enErrorCode.E_INCONSISTENT_AMOUNT	,	enErrorCat.EC00_NotAssigned	,	enErrorAction.None			,	"InconsistentAmount"			,	"Check amount inconsistencey"	    )},		
			{	enErrorCode.E_SAVE_ERROR							,	new Error(	enErrorCode.E_SAVE_ERROR			,	enErrorCat.EC20_DataMissing	,	enErrorAction.Retry			,	"SaveError"						,	"N/A"							 	)},			
			{	enErrorCode.E_LOGIC_ERROR							,	new Error(	enErrorCode.E_LOGIC_ERROR		    ,	enErrorCat.EC20_DataMissing	,	enErrorAction.Retry			,	"LogicError"					,	"N/A"							 	)},			
			{	enErrorCode.E_INVAILD_DATE							,	new Error(	enErrorCode.E_INVAILD_DATE			,	enErrorCat.EC80_General		,	enErrorAction.None			,	"InvalidData"					,	"N/A"							)},		
			{	enErrorCode.I_INVAILD_RECORDSET						,	new Error(	enErrorCode.I_INVAILD_RECORDSET		,	enErrorCat.EC90_Information	,	enErrorAction.None			,	"InvalidRecordSet"				,	"N/A"							)},		
			{	enErrorCode.I_RECORD_EXISIT							,	new Error(	enErrorCode.I_RECORD_EXISIT			,	enErrorCat.EC90_Information	,	enErrorAction.None			,	"RecordExisit"					,	"N/A"							)},		
			{	enErrorCode.E_EMPTY_FIELD							,	new Error(	enErrorCode.E_EMPTY_FIELD			,	enErrorCat.EC20_DataMissing	,	enErrorAction.MBRetryAbort	,	"EmptyField"					,	"N/A"							)},		
			{	enErrorCode.E_NOT_EDITABLE							,	new Error(	enErrorCode.E_NOT_EDITABLE			,	enErrorCat.EC80_General		,	enErrorAction.None			,	"NotEditable"					,	"N/A"							)},		
			{	enErrorCode.E_INVAILD_COMPENT						,	new Error(	enErrorCode.E_INVAILD_COMPENT		,	enErrorCat.EC80_General		,	enErrorAction.None			,	"InvaildComponent"				,	"N/A"							)},	
            {	enErrorCode.E_INVAILD_SQLSTATEMENT					,	new Error(	enErrorCode.E_INVAILD_SQLSTATEMENT	,	enErrorCat.EC80_General		,	enErrorAction.None			,	"InvaildSQLStatement"			,	"N/A"							)},	
            {	enErrorCode.E_FILE_NOTFOUND							,	new Error(	enErrorCode.E_FILE_NOTFOUND			,	enErrorCat.EC20_DataMissing	,	enErrorAction.MBRetryAbort	,	"FileNotFound"					,	"N/A"							)},	
            {	enErrorCode.E_DIR_NOTFOUND							,	new Error(	enErrorCode.E_DIR_NOTFOUND			,	enErrorCat.EC20_DataMissing	,	enErrorAction.MBRetryAbort	,	"DirNotFound"					,	"N/A"							)},	
            {	enErrorCode.E_INSERT_RECORD_ERROR					,	new Error(	enErrorCode.E_INSERT_RECORD_ERROR	,	enErrorCat.EC20_DataMissing	,	enErrorAction.None			,	"Insert Row Error"				,	"N/A"							)},	
            {	enErrorCode.E_INITIAL_ERROR							,	new Error(	enErrorCode.E_INITIAL_ERROR			,	enErrorCat.EC20_DataMissing	,	enErrorAction.MBRetryAbort	,	"InitialError"					,	"N/A"							)},	
			{	enErrorCode.E_GET_ERRORTRNAS_ERROR					,	new Error(	enErrorCode.E_GET_ERRORTRNAS_ERROR	,	enErrorCat.EC20_DataMissing	,	enErrorAction.None			,	"Get Error Transaction Error"	,	"N/A"							)},	
			{	enErrorCode.E_GET_BDE_CONNECTION		,	new Error(	enErrorCode.E_GET_BDE_CONNECTION	,	enErrorCat.EC20_DataMissing	,	enErrorAction.None			,	"GetBDEConection"				,	"N/A"							)},	
			{	enErrorCode.E_OUT_OF_MEMORY							,	new Error(	enErrorCode.E_OUT_OF_MEMORY			,	enErrorCat.EC20_DataMissing	,	enErrorAction.EXIT			,	"OutOfMemory"					,	"N/A"							)},		
			{	enErrorCode.E_LOSTDATA								,	new Error(	enErrorCode.E_LOSTDATA				,	enErrorCat.EC20_DataMissing	,	enErrorAction.EXIT			,	"LostData"						,	"N/A"							)},		
			{	enErrorCode.E_FILTER_FORMAT_NOTMATCH				,	new Error(	enErrorCode.E_FILTER_FORMAT_NOTMATCH,	enErrorCat.EC20_DataMissing	,	enErrorAction.MBRetryAbort	,	"Filter Format Not Match"		,	"N/A"							)},

            {	enErrorCode.E_CLEARDATA								,	new Error(	enErrorCode.E_CLEARDATA				,	enErrorCat.EC20_DataMissing	,	enErrorAction.MBRetryAbort	,	"ClearData"					,	"N/A"							)},	
			
			{	enErrorCode.E_INVALID_NATP							,	new Error(	enErrorCode.E_INVALID_NATP				,	enErrorCat.EC20_DataMissing	,	enErrorAction.MBRetryAbort	,	"InvalidNatp"					,	"N/A"							)},	


            {	enErrorCode.I_PROCESS_STOPPED						,	new Error(	enErrorCode.I_PROCESS_STOPPED		,	enErrorCat.EC20_DataMissing	,	enErrorAction.None	,	"ProcessStopped"					,	"N/A"							)},	
			{	enErrorCode.E_LOAD_FAIL								,	new Error(	enErrorCode.E_LOAD_FAIL				,	enErrorCat.EC20_DataMissing	,	enErrorAction.None			,	"LoadFail"						,	"N/A"							)},
            //10000 begin
			{	enErrorCode.E_ADD_RATE_FAIL							,	new Error(	enErrorCode.E_ADD_RATE_FAIL			,	enErrorCat.EC20_DataMissing	,	enErrorAction.MBRetryAbort	,	"AddRateFail"					,	"N/A"							)},
			{	enErrorCode.E_DELETE_RATE_FAIL						,	new Error(	enErrorCode.E_DELETE_RATE_FAIL		,	enErrorCat.EC20_DataMissing	,	enErrorAction.MBRetryAbort	,	"DelRateFail"					,	"N/A"							)},
			{	enErrorCode.E_SAVE_RATE_FAIL						,	new Error(	enErrorCode.E_SAVE_RATE_FAIL		,	enErrorCat.EC20_DataMissing	,	enErrorAction.MBRetryAbort	,	"SaveRateFail"					,	"N/A"							)},
            //10000 end

            { enErrorCode.I_SAVINGS_EXCEED_CONTRACT_LIMIT        , new Error(enErrorCode.I_SAVINGS_EXCEED_CONTRACT_LIMIT         , enErrorCat.EC20_DataMissing , enErrorAction.None          , "SavingsExceedContractLimit"              ,   "N/A"                   )},

            //can not get calc id by contract
            { enErrorCode.E_CAN_NOT_GET_LAST_IDENTITY            , new Error(enErrorCode.E_CAN_NOT_GET_LAST_IDENTITY             , enErrorCat.EC20_DataMissing , enErrorAction.None          , "CanNotGetCalcIDs"                        ,   "N/A"                   )},
            //donot have other calc id
            { enErrorCode.I_NO_CODE_LEFT                         , new Error(enErrorCode.I_NO_CODE_LEFT                          , enErrorCat.EC20_DataMissing , enErrorAction.None          , "NoCodeLeft"                              ,   "N/A"                   )},
			//calcsvr sp not found
            { enErrorCode.E_SP_NOT_FOUND                         , new Error(enErrorCode.E_SP_NOT_FOUND                          , enErrorCat.E011_specificError , enErrorAction.None           , "SpNotFound"                              ,   "N/A"                 )},

            { enErrorCode.E_CONFIG_INITIAL_ERROR                         , new Error(enErrorCode.E_CONFIG_INITIAL_ERROR                          , enErrorCat.EC20_DataMissing , enErrorAction.None           , "ConfigInitialError"                              ,   "N/A"                 )},

            { enErrorCode.E_UNKNOWN , new Error(enErrorCode.E_UNKNOWN , enErrorCat.ECUnknown, enErrorAction.None           , "Unknown errors"                              ,   "N/A"                 )},
        };

        /// <summary>
        /// Does no work of its own beyond resetting the translated flag on every current entry.
        /// </summary>
        public static void Init()
        {
            SetTranslationDirty();
        }

        /// <summary>
        /// Only entries already in the table when this runs are reset; an entry that GetError adds
        /// afterwards is not touched by this call.
        /// </summary>
        public static void SetTranslationDirty()
        {
            // The loop walks the live dictionary, so it must not overlap with GetError adding a
            // key, since changing a Dictionary during enumeration makes the enumerator throw.
            foreach (Error err in tableErrors.Values)
            {
                // Only the flag changes; the code, category, action and texts of each entry keep
                // their values.
                err.m_bIsTranslated = false; 
            }
          
        }

        /// <summary>
        /// Returns the dictionary itself, not a copy, so anything a caller adds, removes or edits
        /// through it changes what GetError and GetAction see for every other caller.
        /// </summary>
        static public Dictionary<enErrorCode, Error> tableErrors
        {
            get { return ErrorTable._tableErrors; }
        }
		
        /// <summary>
        /// Callers get the table's own Error object unless the text call replaces it, so edits made
        /// to the returned object persist in the table.
        /// </summary>
        public static Error GetError(enErrorCode enError, bool ForceReload = false)
        {
            // An unknown code is registered on first request instead of failing: a code with no
            // row above gets category EC00_NotAssigned, action None, its enum name as the first
            // text and "Unregistered error" as the second, and a second request for it finds this
            // entry and skips creation.
            if (!_tableErrors.ContainsKey(enError))
            {
                _tableErrors[enError] = new Error(enError, enErrorCat.EC00_NotAssigned, enErrorAction.None, enError.ToString(), "Unregistered error");
            }

            // Held in a local because the next call takes it by ref.
            Error err = _tableErrors[enError];
      
            // Passing by ref lets com_GetErrorText swap in a different Error; the method returns
            // whatever err holds afterwards, and a swapped object is not written back to the
            // dictionary. ForceReload is passed through unchanged.
            rsLanguages.db.com_GetErrorText(ref err, ForceReload);
      
            return err;
        }

        public static Error GetError(int err, bool ForceReload = false)
        {
            // A number that matches no enErrorCode member is never cast, so it cannot create an
            // entry keyed by an arbitrary value; it falls back to the E_UNKNOWN row instead.
            if (!Enum.IsDefined(typeof(enErrorCode), err))
            {
                // E_UNKNOWN is in the initializer, so this path adds no entry, and the text lookup
                // still runs with the caller's ForceReload.
                return GetError(enErrorCode.E_UNKNOWN, ForceReload);
            }
            // Reached only for defined members, which can still add an entry when the member has
            // no row above.
            return GetError((enErrorCode)err, ForceReload);
        }

        /// <summary>
        /// Read-only counterpart of GetError: it neither adds missing codes nor calls the text
        /// lookup.
        /// </summary>
        public static enErrorAction GetAction(enErrorCode err)
        {
            // Missing codes give None, the same action GetError would store for them if they were
            // registered later.
            if (!tableErrors.ContainsKey(err))
                return enErrorAction.None;

            // The action is kept in the m_OutOfOrder field; for example E_OUT_OF_MEMORY yields
            // EXIT and E_FILE_NOTFOUND yields MBRetryAbort.
            return tableErrors[err].m_OutOfOrder;
        }

        public static enErrorAction GetAction(int err)
        {
            // Undefined numbers return None directly rather than the E_UNKNOWN row's action; with
            // the table as written both give None.
            if (Enum.IsDefined(typeof(enErrorCode), err))
            {
                // Defined numbers go through the enum overload, so a defined code with no row
                // above also gives None.
                return GetAction((enErrorCode)err);
            }
            return enErrorAction.None;
        }

    }
}
