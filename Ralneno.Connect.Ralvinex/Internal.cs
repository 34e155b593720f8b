/*
 * Reads one diagnostic block out of a received message buffer into a VRC.DiagnosticStruct.
 * diagSubBuffer first extracts the sub-buffer tagged by the requested code. It then reads status,
 * sub-status and an ASCII description from that sub-buffer by fixed data codes. Only when all
 * three reads succeed does it cast the integers to their enums and set enabled. Type_Image_Size
 * just holds a width and height pair.
 */
using Net = ntcpsdk.NET;

//-----------------------------------------------------------------------
namespace Ralneno.Connect.Ralvinex
{
    /// <summary>
    /// Internal private utility class
    /// </summary>
    public class Internal
    {
        //-------------------------------------------------------------------
        //-------------------------------------------------------------------
        //-------------------------------------------------------------------
        //-------------------------------------------------------------------
        //
        // PRIVATE
        //
        //-------------------------------------------------------------------
        //-------------------------------------------------------------------
        //-------------------------------------------------------------------
        //-------------------------------------------------------------------

        //-------------------------------------------------------------------
        /// <summary>
        /// Private type to encode size of images
        /// </summary>
        public struct Type_Image_Size
        {
            /// <summary>
            /// Plain value pair with no range checks here; a default instance has both sizes at 0.
            /// </summary>
            public int width;
            public int height;
        }


        /// <summary>
        /// Subfunction to decode of nette_send message
        /// </summary>
        /// <param name="diag">Diagnostic structure parsing the buffer buffer</param>
        /// <param name="RxData">Pointer to the buffer byte array data received from the message interface</param>
        /// <param name="code">Code requested</param>
        /// <returns>0 if OK or error code;</returns>
        internal static int diagSubBuffer( ref VRC.DiagnosticStruct diag, byte[] RxData, int code) 
        { 
            int retVal = 0; 
            int status = 0; 
            int subStatus = 0; 
            byte[] subBuffer = null; 
 
            // Cleared first so that a missing block, or a return at any failed read, leaves the
            // diagnostic marked disabled.
            diag.enabled = false;

            retVal= Net.BufferInterface.Interpreter_GetBuffer(out subBuffer, code, RxData); 
            if (retVal == 0)
            {
                // Each read returns its nonzero error code at once, so later fields are left
                // unread and enabled stays false.
                retVal = Net.BufferInterface.Interpreter_GetInt32(out status, (int)Net.Codes.VrcDataCode.SC_DATA_CODE_DIAGNOSTIC_COMP_STATUS, subBuffer); 
                if (retVal != 0)
                {
                    return retVal; 
                }

                retVal = Net.BufferInterface.Interpreter_GetInt32(out subStatus, (int)Net.Codes.VrcDataCode.SC_DATA_CODE_DIAGNOSTIC_COMP_SUB_STATUS, subBuffer); 
                if (retVal != 0)
                {
                    return retVal; 
                }

                // The description is read straight into diag.descr, so it is written even when the
                // status fields are not yet copied.
                retVal = Net.BufferInterface.Interpreter_GetString(out diag.descr, (int)Net.Codes.VrcDataCode.SC_DATA_CODE_DIAGNOSTIC_DESCR, subBuffer, System.Text.Encoding.ASCII); 
                if (retVal != 0)
                {
                    return retVal;  
                }

                // The casts do no range check; a status of 9, for example, is stored as an unnamed
                // enum value.
                diag.status = (VRC.statusDiagnosticEnum)status; 
                diag.subStatus = (VRC.subStatusDiagnosticEnum)subStatus; 
                diag.enabled = true;
            }
            else if (retVal == (int)Net.Base.NtcpError.NTCP_ERR_PARAMETER_CODE_NOT_FOUND)
            {
                // A block that is absent counts as success: 0 is returned with enabled false, so
                // callers must test enabled, not the code.
                retVal = 0;
            }

            return retVal; 
        } 

    }
}
