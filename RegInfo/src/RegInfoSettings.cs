/*
 * Holds a user name and unlock key as one shared settings object, read lazily from RegInfo.xml in
 * the logging library's app-data folder. The first read of Instance loads the file, or falls back
 * to an object with empty strings when the file is absent or loading throws. Reload repeats that
 * load and swaps the shared object. Save writes the instance it is called on back to the same
 * path.
 */
using System;
using System.IO;
using XmlSettingsSerializer;
using Logging;

namespace RegInfo
{
    [Serializable()]
    public class RegInfoSettings
    {
        /// <summary>
        /// Empty strings rather than null give a fresh, unloaded instance usable values.
        /// </summary>
        private RegInfoSettings()
        {
            UserName = string.Empty;
            UnlockKey = string.Empty;
        }
        [NonSerialized()]
        private static RegInfoSettings _regInfoSettings = null;
        private static readonly object objLock = new object();

        public string UserName
        {
            get; set;
        }
        public string UnlockKey
        {
            get; set;
        }
        public static RegInfoSettings Instance
        {
            get
            {
                // The lock makes only one thread create the shared object on first access.
                lock (objLock)
                {

                    if (_regInfoSettings == null)
                    {
                        try
                        {
                            if (!File.Exists(XmlFilePath))
                                _regInfoSettings = new RegInfoSettings();
                            else
                                _regInfoSettings = new XmlSettings<RegInfoSettings>().Load(XmlFilePath);
                        }
                        catch (Exception ex)
                        {
                            // The error is logged and replaced by empty settings, so loading
                            // failures don't reach callers.
                            Logger.WriteException(ex, "");
                            _regInfoSettings = new RegInfoSettings();
                        }
                    }
                }
                return _regInfoSettings;
            }

        }

 

        /// <summary>
        /// Reload replaces the static shared object, not this one; references taken earlier keep
        /// the old values.
        /// </summary>
        public void Reload()
        {
            try
            {
                if (!File.Exists(XmlFilePath))
                    _regInfoSettings = new RegInfoSettings();
                else
                    _regInfoSettings = new XmlSettings<RegInfoSettings>().Load(XmlFilePath);
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, "");
                _regInfoSettings = new RegInfoSettings();
            }
        }

        public static string XmlFilePath
        {
                get
                {
                    return Path.Combine(Logger.AppDataFolder, "RegInfo.xml");
                }
        }
        /// <summary>
        /// Writes this object, which need not be the one Instance returns.
        /// </summary>
        public void Save()
        {
            new XmlSettings<RegInfoSettings>(this).Save(XmlFilePath);
        }

    }
}
