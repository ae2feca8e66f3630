/*
 * Reads and writes string, integer and floating-point values in the Windows registry for importer,
 * exporter and menu-data settings. Paths are built from fixed key strings plus an OnimushaModule
 * name or a format string. Reads try the current user's hive first and then the local machine's,
 * while writes only touch the current user's hive, creating the key first when IsRegeditExist
 * reports it missing. The two IsRegeditExist overloads guard reads and writes. Every Write and
 * Create reports failure by returning false instead of throwing.
 */
using System;
using Microsoft.Win32;

namespace AutoMode
{
    class RegisterEditor
    {
        /// <summary>
        /// Format strings accepted by the TEMUJIN Read and Write overloads; both match them exactly
        /// and case-sensitively.
        /// </summary>
        private const string DVD_Video = "DVD_Video";
        private const string BD_J = "BD_J";
        private const string HDMV = "HDMV";

        /// <summary>
        /// Pieces of key names; strBDMV holds the same text as HDMV, so HDMV menu data lives under
        /// a key of that name.
        /// </summary>
        static string strDVDVideo = "DVD-Video";
        static string strBDJ = "BD-J";
        static string strBDMV = "HDMV";
        static string strExporter = "Exporter";
        static string strImporter = "Importer";
        static string strVersion = "1.0";
        static string strVAIOVPUtilities = "PELVOVAN VP Utilities";
        static string strSonyCorporation = "Sony Corporation";
        static string strSoftware = "Software";

        /// <summary>
        /// Full key paths; Read appends a module or format name to these, while the module Write
        /// overloads walk the same path one level at a time using the separate pieces above.
        /// </summary>
        static string strRegisterImporterPath = @"Software\Sony Corporation\PELVOVAN VP Utilities\1.0\Importer\";
        static string strRegisterExporterPath = @"Software\Sony Corporation\PELVOVAN VP Utilities\1.0\Exporter\";
        static string strRegisterTemujinPath = @"Software\Sony Corporation\PELVOVAN VP Utilities\1.0\Menu Data\";
        static string strMenuTemplateDefaultPath = @"Software\Sony Corporation\PELVOVAN Disc Authoring Server Menu Data\1.0\";

        /// <summary>
        /// Tags for the three-argument IsRegeditExist: hkeyLocalMachine selects the local machine
        /// hive, and any other non-empty tag selects the current user's.
        /// </summary>
        static string hkeyCurrentUser = "hkcu";
        static string hkeyLocalMachine = "hkml";

        static string strVAIOVPCommon = "PELVOVAN VP Common";
        static string strGeneral = "General";
        /// <summary>
        /// Read.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="onimushaModule"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string Read(OnimushaType type, OnimushaModule onimushaModule, string name)
        {
            // Looks up name under Importer\<module> or Exporter\<module>; for example, IMPORTER
            // with a module whose ToString is X gives a path ending in Importer\X. A per-user
            // value wins over a machine-wide one.
            string re = string.Empty;
            string strPath = string.Empty;
            if (type == OnimushaType.IMPORTER)
                strPath = strRegisterImporterPath + onimushaModule.ToString();
            else if (type == OnimushaType.EXPORTER)
                strPath = strRegisterExporterPath + onimushaModule.ToString();

            // The existence check matches the value name case-insensitively, as does the registry
            // lookup below, so the two agree.
            if (IsRegeditExist(hkeyCurrentUser, strPath, name))
            {
                RegistryKey hklm = Registry.CurrentUser;
                RegistryKey rootkey = hklm.OpenSubKey(strPath, true);

                // GetValue returns the stored object and ToString turns it into text, so a DWORD 5
                // comes back as "5".
                re = rootkey.GetValue(name).ToString();
                return re;
            }
            else if (IsRegeditExist(hkeyLocalMachine, strPath, name))
            {
                RegistryKey hklm = Registry.LocalMachine;
                RegistryKey rootkey = hklm.OpenSubKey(strPath, false);

                re = rootkey.GetValue(name).ToString();
                return re;
            }

            // Null, not an empty string, marks a value found in neither hive, so callers must
            // check for it.
            return null;
        }
        /// <summary>
        /// Read.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="FormateType"></param>
        /// <param name="defaultName"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string Read(OnimushaType type, string FormateType, string defaultName, string name)
        {
            // Only for TEMUJIN, the format picks a menu data subkey. The current user's value
            // under name is preferred; otherwise the machine-wide value under defaultName is read
            // from the separate default tree. Any other type returns null.
            string re = string.Empty;
            string strPath = string.Empty;
            string defaultPath = string.Empty;
            if (type == OnimushaType.TEMUJIN)
            {
                // FormateType must not be null, because Equals is called on it.
                if (FormateType.Equals(DVD_Video))
                {
                    strPath = strRegisterTemujinPath + strDVDVideo;
                    defaultPath = strMenuTemplateDefaultPath + strDVDVideo;
                }
                else if (FormateType.Equals(BD_J))
                {
                    strPath = strRegisterTemujinPath + strBDJ;
                    defaultPath = strMenuTemplateDefaultPath + strBDJ;
                }
                else if (FormateType.Equals(HDMV))
                {
                    strPath = strRegisterTemujinPath + strBDMV;
                    defaultPath = strMenuTemplateDefaultPath + strBDMV;
                }
                if (IsRegeditExist(hkeyCurrentUser, strPath, name))
                {
                    RegistryKey hklm = Registry.CurrentUser;
                    RegistryKey rootkey = hklm.OpenSubKey(strPath, false);

                    re = rootkey.GetValue(name).ToString();
                    return re;
                }
                else if (IsRegeditExist(hkeyLocalMachine, defaultPath, defaultName))
                {
                    RegistryKey hklm = Registry.LocalMachine;
                    RegistryKey rootkey = hklm.OpenSubKey(defaultPath, false);

                    re = rootkey.GetValue(defaultName).ToString();
                    return re;
                }
                // Reached when neither hive holds the value.
                return null;
            }
            return null;
        }
        /// <summary>
        /// Write.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="FormateType"></param>
        /// <param name="name"></param>
        /// <param name="tovalue"></param>
        /// <returns></returns>
        public static bool Write(OnimushaType type, string FormateType, string name, string tovalue)
        {
            // Only TEMUJIN with one of the three format strings writes anything; any other type or
            // format still returns true. Errors inside, such as a denied key, return false.
            try
            {

                string strPath = string.Empty;
                if (type == OnimushaType.TEMUJIN)
                {
                    // The format's menu data key is created when missing, then opened writable.
                    RegistryKey hklm = Registry.CurrentUser;
                    switch (FormateType)
                    {
                        case DVD_Video:
                            strPath = strRegisterTemujinPath + strDVDVideo;
                            // IsRegeditExist(strPath) is also false for an existing but empty key;
                            // CreateSubKey then simply opens that key, so the result is the same
                            // either way.
                            if (!IsRegeditExist(strPath))
                            {
                                Create(strPath);
                            }
                            // The value itself is written under that menu data key, where Read
                            // looks for it.
                            RegistryKey writekey = hklm.OpenSubKey(strPath, true);
                            writekey.SetValue(name, tovalue);
                            break;
                        case BD_J:
                            strPath = strRegisterTemujinPath + strBDJ;
                            if (!IsRegeditExist(strPath))
                            {
                                Create(strPath);
                            }
                            RegistryKey writekey2 = hklm.OpenSubKey(strPath, true);
                            writekey2.SetValue(name, tovalue);
                            break;
                        case HDMV:
                            strPath = strRegisterTemujinPath + strBDMV;
                            if (!IsRegeditExist(strPath))
                            {
                                Create(strPath);
                            }
                            RegistryKey writekey3 = hklm.OpenSubKey(strPath, true);
                            writekey3.SetValue(name, tovalue);
                            break;
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Write.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="onimushaModule"></param>
        /// <param name="name"></param>
        /// <param name="tovalue"></param>
        /// <returns></returns>
        public static bool Write(OnimushaType type, OnimushaModule onimushaModule, string name, string tovalue)
        {
            // Builds the path the same way Read does and makes sure it exists in the current
            // user's hive. It then reopens the key by walking each level writable, so the string
            // lands under Importer\<module> or Exporter\<module>.
            try
            {
                string strPath = string.Empty;
                if (type == OnimushaType.IMPORTER)
                    strPath = strRegisterImporterPath + onimushaModule.ToString();
                else if (type == OnimushaType.EXPORTER)
                    strPath = strRegisterExporterPath + onimushaModule.ToString();

                if (!IsRegeditExist(strPath))
                {
                    Create(strPath);
                }
                RegistryKey hklm = Registry.CurrentUser;
                // Each OpenSubKey returns null when a level is missing; the next call then throws
                // and the catch returns false, which is how a failed Create shows up.
                RegistryKey rootkey = hklm.OpenSubKey(strSoftware, true);
                RegistryKey sonykey = rootkey.OpenSubKey(strSonyCorporation, true);
                RegistryKey pelvovanKey = sonykey.OpenSubKey(strVAIOVPUtilities, true);
                // typekey is the version level; the branch below picks Importer or Exporter as the
                // next level by type.
                RegistryKey typekey = pelvovanKey.OpenSubKey(strVersion, true);

                if (type == OnimushaType.IMPORTER)
                {
                    RegistryKey importerkey = typekey.OpenSubKey(strImporter, true);
                    RegistryKey onmokey = importerkey.OpenSubKey(onimushaModule.ToString(), true);
                    // SetValue with a string stores a REG_SZ value.
                    onmokey.SetValue(name, tovalue);
                }
                else if (type == OnimushaType.EXPORTER)
                {
                    RegistryKey importerkey = typekey.OpenSubKey(strExporter, true);
                    RegistryKey onmokey = importerkey.OpenSubKey(onimushaModule.ToString(), true);
                    onmokey.SetValue(name, tovalue);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Write.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="onimushaModule"></param>
        /// <param name="name"></param>
        /// <param name="tovalue"></param>
        /// <returns></returns>
        public static bool Write(OnimushaType type, OnimushaModule onimushaModule, string name, int tovalue)
        {
            // Same walk as the string overload; an int is stored as a REG_DWORD, so Read later
            // returns its decimal text, e.g. 30 as "30".
            try
            {
                string strPath = string.Empty;
                if (type == OnimushaType.IMPORTER)
                    strPath = strRegisterImporterPath + onimushaModule.ToString();
                else if (type == OnimushaType.EXPORTER)
                    strPath = strRegisterExporterPath + onimushaModule.ToString();

                if (!IsRegeditExist(strPath))
                {
                    Create(strPath);
                }
                RegistryKey hklm = Registry.CurrentUser;
                RegistryKey rootkey = hklm.OpenSubKey(strSoftware, true);
                RegistryKey sonykey = rootkey.OpenSubKey(strSonyCorporation, true);
                RegistryKey pelvovanKey = sonykey.OpenSubKey(strVAIOVPUtilities, true);
                RegistryKey typekey = pelvovanKey.OpenSubKey(strVersion, true);

                if (type == OnimushaType.IMPORTER)
                {
                    RegistryKey importerkey = typekey.OpenSubKey(strImporter, true);
                    RegistryKey onmokey = importerkey.OpenSubKey(onimushaModule.ToString(), true);
                    onmokey.SetValue(name, tovalue);
                }
                else if (type == OnimushaType.EXPORTER)
                {
                    RegistryKey importerkey = typekey.OpenSubKey(strExporter, true);
                    RegistryKey onmokey = importerkey.OpenSubKey(onimushaModule.ToString(), true);
                    onmokey.SetValue(name, tovalue);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Write.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="onimushaModule"></param>
        /// <param name="name"></param>
        /// <param name="tovalue"></param>
        /// <returns></returns>
        public static bool Write(OnimushaType type, OnimushaModule onimushaModule, string name, double tovalue)
        {

            // Same walk again. A double has no registry kind of its own, so SetValue stores its
            // ToString text as a REG_SZ, which follows the current culture: 1.5 is written as
            // "1.5" where the decimal mark is a point and "1,5" where it is a comma. Read returns
            // that text for the caller to parse.
            try
            {
                string strPath = string.Empty;
                if (type == OnimushaType.IMPORTER)
                    strPath = strRegisterImporterPath + onimushaModule.ToString();
                else if (type == OnimushaType.EXPORTER)
                    strPath = strRegisterExporterPath + onimushaModule.ToString();

                if (!IsRegeditExist(strPath))
                {
                    Create(strPath);
                }
                RegistryKey hklm = Registry.CurrentUser;
                RegistryKey rootkey = hklm.OpenSubKey(strSoftware, true);
                RegistryKey sonykey = rootkey.OpenSubKey(strSonyCorporation, true);
                RegistryKey pelvovanKey = sonykey.OpenSubKey(strVAIOVPUtilities, true);
                RegistryKey typekey = pelvovanKey.OpenSubKey(strVersion, true);

                if (type == OnimushaType.IMPORTER)
                {
                    RegistryKey importerkey = typekey.OpenSubKey(strImporter, true);
                    RegistryKey onmokey = importerkey.OpenSubKey(onimushaModule.ToString(), true);
                    onmokey.SetValue(name, tovalue);
                }
                else if (type == OnimushaType.EXPORTER)
                {
                    RegistryKey importerkey = typekey.OpenSubKey(strExporter, true);
                    RegistryKey onmokey = importerkey.OpenSubKey(onimushaModule.ToString(), true);
                    onmokey.SetValue(name, tovalue);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Create.
        /// </summary>
        /// <param name="subkey"></param>
        /// <returns></returns>
        public static bool Create(string subkey)
        {
            // Creates every missing level of subkey under the current user's hive in one call, and
            // opens the key if it already exists; returns false only when creation throws, e.g.
            // when access is denied.
            try
            {
                RegistryKey hklm = Registry.CurrentUser;

                hklm.CreateSubKey(subkey);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// IsRegeditExist
        /// </summary>
        /// <param name="root"></param>
        /// <param name="strPath"></param>
        /// <param name="strName"></param>
        /// <returns></returns>
        public static bool IsRegeditExist(string root, string strPath, string strName)
        {
            // True only when the key at strPath exists in the chosen hive and has a value whose
            // name equals strName ignoring case, e.g. "Path" matches "PATH". An empty or null
            // root, a missing key, or any exception gives false.
            bool flag = false;
            try
            {
                string[] subkeyName = null, namekeyName = null;
                RegistryKey key;
                if (!String.IsNullOrEmpty(root))
                {
                    if (root.Equals(hkeyLocalMachine))
                    {
                        key = Registry.LocalMachine;
                    }
                    else
                    {
                        key = Registry.CurrentUser;
                    }
                }
                else
                {
                    return false;
                }
                // Opened read-only, so only read access is needed for this check.
                RegistryKey rootkey = key.OpenSubKey(strPath, false);

                if (rootkey != null)
                {
                    subkeyName = rootkey.GetSubKeyNames();
                    namekeyName = rootkey.GetValueNames();
                }
                else return false;

                // A key with neither subkeys nor values is treated as not holding the name; a key
                // with only subkeys still enters the loop, which then finds no value names.
                if (subkeyName != null && namekeyName != null)
                {
                    if (subkeyName.Length > 0 || namekeyName.Length > 0)
                    {
                        foreach (string name in namekeyName)
                        {
                            // ToUpper uses the current culture, so names are compared after
                            // culture-specific upper-casing.
                            if (name.ToUpper().Equals(strName.ToUpper()))
                            {
                                flag = true;
                                return flag;
                            }
                        }
                    }
                }
            }
            catch { return flag; }
            return flag;
        }

        /// <summary>
        /// Judge whether the specified register subkey exists.
        /// </summary>
        /// <param name="strPath">Register subkey path.</param>
        /// <returns></returns>
        public static bool IsRegeditExist(string strPath)
        {
            // True when the current user's key at strPath exists and holds at least one subkey or
            // value, so an existing empty key counts as missing. The key is opened writable, so a
            // key the user can only read throws and also yields false.
            bool flag = false;
            try
            {
                string[] subkeyName = null, namekeyName = null;

                RegistryKey hklm = Registry.CurrentUser;
                RegistryKey rootkey = hklm.OpenSubKey(strPath, true);
                if (rootkey != null)
                {
                    subkeyName = rootkey.GetSubKeyNames();
                    namekeyName = rootkey.GetValueNames();
                    if (subkeyName != null && namekeyName != null)
                    {
                        if (subkeyName.Length > 0 || namekeyName.Length > 0)
                        {
                            flag = true;
                        }
                    }
                }
            }
            catch
            {
                flag = false;
            }
            return flag;
        }
    }
}
