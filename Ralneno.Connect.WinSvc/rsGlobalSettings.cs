namespace Ralneno.Connect
{
    using System;

    /// <summary>
    /// Settings of the GlobalSettings table.
    /// </summary>
    public class rsGlobalSettings
    {
        private static enARHplugin? arhType;

        /// <summary>
        /// Recognition plug-in (GS_Key "ArhType"), read once.
        /// </summary>
        public static enARHplugin ArhType
        {
            get
            {
                // The key is read only while nothing is cached. A value that does not parse as an
                // enARHplugin name or number falls back to PD, and that fallback is cached as
                // well.
                if (arhType == null)
                {
                    enARHplugin t;
                    arhType = Enum.TryParse(CheckDatabase.GetGlobalKey("ArhType"), out t) ? t : enARHplugin.PD;
                }
                return arhType.Value;
            }
        }
    }
}
