/*
 * Defines serializable enums nested in the partial ErrorTable class: which translatable text line
 * is wanted, what action an error calls for, and which category an error belongs to. Each member
 * has an explicit number, so stored or transmitted values stay fixed even if members are
 * reordered.
 */
using System;
using System.Security.Cryptography;
using TELLERIO.Common;
using Drive.Encryption;
using TELLERIO.Common.Translation;

namespace TELLERIO.Common.Translation
{
    public partial class ErrorTable
    {
        /// <summary>
        /// Public constructor.
        /// </summary>
        public ErrorTable() { }

        /// <summary>
        /// Translatable getting lines
        /// </summary>
        [Serializable()]
        public enum TranslationLines
        {
            /// <summary>
            /// Numbering starts at 1, so a default-initialized TranslationLines value is 0 and
            /// matches neither member.
            /// </summary>
            CustomerDisplay = 1,
            Description = 2
        }
        /// <summary>
        /// Error Action Enumeration
        /// </summary>
        [Serializable()]
        public enum enErrorAction
        {
            /// <summary>
            /// OK is 0, so an unassigned enErrorAction defaults to OK.
            /// </summary>
            OK = 0,
            None = 1,
            OutOfOrderWhenIdle = 2,
            StopImmediately = 3,
            ErrorSolvedResetError = 4,
            CommandFailed = 5,
            AccessDenied = 6,
            AutoCallToCenterOrPhone = 7,
            ALARM = 8,
            CallOperator = 9,
            Retry = 10,
            MBRetryAbort = 11,
            EXIT = 12
        }
        /// <summary>
        /// Error Value is the ID and indicates Category for certain range of ID's
        /// </summary>
        [Serializable()]
        public enum enErrorCat
        {
            /// <summary>
            /// Being 0, this is the default for any uninitialized category.
            /// </summary>
            EC00_NotAssigned = 0,		// Category not assigned
            EC01_Info = 1,
            EC02_ErrorHardware = 2,
            EC03_ErrorSoftware = 3,
            EC04_CardHandling = 4,
            EC05_CoinHandling = 5,
            EC06_Communication = 6,
            EC07_HardwareFault = 7,
            EC08_Warning = 8,
            EC09_Alarm = 9,
            EC10_Status = 10,
            EC11_ErrorSolved = 11,
            E011_specificError = 12,
            /// <summary>
            /// Values jump from 12 to 20, 80, 90 and 99, so a cast such as (enErrorCat)15 yields an
            /// unnamed value for which Enum.IsDefined returns false.
            /// </summary>
            EC20_DataMissing = 20,
            EC80_General = 80,
            EC90_Information = 90,
            ECUnknown = 99
        }
    }
}
