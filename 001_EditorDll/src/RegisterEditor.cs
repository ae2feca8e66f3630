/*
 * Reads and writes per-module settings in the Windows registry. The key path is built from fixed
 * Software, vendor, product, version and application segments plus the module name. Read looks in
 * HKEY_CURRENT_USER first and falls back to HKEY_LOCAL_MACHINE, returning the value as text or
 * null. The Write overloads store a string or an int under HKEY_CURRENT_USER only, calling Create
 * when the key is missing. Only OnimushaType.EXPORTER builds that path; any other type leaves it
 * empty.
 */
#region Using Directives
using System.Windows;
using Microsoft.Win32;
using Exporter;
#endregion

namespace EditorDll
{
	internal class RegisterEditor
	{

        private const string SOFTWARE = "Software";
        private const string EXPORTERAPPLICATIONNAME = "Exporter";
        private const string IMPORTERAPPLICATIONNAME = "Importer";
        private const string COMPANYNNAME = "Sony Corporation";
        private const string PROJECTNAME = "PELVOVAN VP Utilities";
        private const string VERSION = "1.0";
        /// <summary>
        /// name に対応するキーを登録より取得する
        /// </summary>
        /// <param name="type">EXPORTER or IMPORTER</param>
        /// <param name="name">取得したい要素名</param>
        /// <returns>取得した結果</returns>
        public static string Read(OnimushaType type, OnimushaModule onimushaModule, string name)
        {
            string result = null;
            string subkey = "";
            if (type == OnimushaType.EXPORTER)
            {
                // String concatenation appends the module enum by its name, so each OnimushaModule
                // value gets its own subkey.
                subkey = SOFTWARE + "\\" + COMPANYNNAME + "\\" + PROJECTNAME + "\\" + VERSION + "\\" 
                    + EXPORTERAPPLICATIONNAME + "\\" + onimushaModule;
            }
            RegistryKey rs = Registry.CurrentUser;
            RegistryKey hklm = Registry.LocalMachine;
            RegistryKey rk = rs.OpenSubKey(subkey, true);
            // If the user key exists but lacks the value, the search does not end here; control
            // falls through to the machine key below.
            if (rk != null)
            {
                //サブキーは全て取得する必要あり
                string[] subkeyname = rk.GetSubKeyNames();
                //要素は当然、全て取得する
                string[] valuename = rk.GetValueNames();
                if (subkeyname.Length > 0 || valuename.Length > 0)
                {
                    foreach (string name_element in valuename)
                    {
                        if (name_element == name)
                        {
                            // GetValue returns the stored object, and ToString turns a DWORD into
                            // decimal text, for example 5 into "5".
                            result = rk.GetValue(name).ToString();
                            return result;
                        }
                    }
                }
                
                // The machine key is opened read-only. A value found there is used only when the
                // user key did not have it.
                rk = hklm.OpenSubKey(subkey, false);
                if (rk != null)
                {
                    //サブキーは全て取得する必要あり
                    subkeyname = rk.GetSubKeyNames();
                    //要素は当然、全て取得する
                    valuename = rk.GetValueNames();
                    if (subkeyname.Length > 0 || valuename.Length > 0)
                    {
                        foreach (string name_element in valuename)
                        {
                            if (name_element == name)
                            {
                                result = rk.GetValue(name).ToString();
                                return result;
                            }
                        }
                    }
                }
            }
            else
            {
                // Without a user key, the machine key is the only source. This loop does not
                // return early, but value names within one key are unique, so at most one match
                // sets result.
                rk = hklm.OpenSubKey(subkey, false);
                if (rk != null)
                {
                    //サブキーは全て取得する必要あり
                    string[] subkeyname = rk.GetSubKeyNames();
                    //要素は当然、全て取得する
                    string[] valuename = rk.GetValueNames();
                    if (subkeyname.Length > 0 || valuename.Length > 0)
                    {
                        foreach (string name_element in valuename)
                        {
                            if (name_element == name)
                            {
                                result = rk.GetValue(name).ToString();
                            }
                        }
                    }
                }
            }
            // A null result means the value was found in neither hive.
            return result;
        }
        /// <summary>
        /// 登録に新しい値を設定する
        /// </summary>
        /// <param name="type">EX or IM</param>
        /// <param name="name">設定したい要素の名前</param>
        /// <param name="tovalue">設定したい値</param>
        /// <returns>設定の結果</returns>
        public static bool Write(OnimushaType type, OnimushaModule onimushaModule, string name, string tovalue)
        {
            try
            {
                string subKeyPath = "";
                RegistryKey CU_HKEY = Registry.CurrentUser;
                if (type == OnimushaType.EXPORTER)
                {
                    subKeyPath = SOFTWARE + "\\" + COMPANYNNAME + "\\" + PROJECTNAME + "\\" + VERSION + "\\"
                        + EXPORTERAPPLICATIONNAME + "\\" + onimushaModule;
                }
                // The key is opened writable so that SetValue can succeed.
                RegistryKey moduleKey = CU_HKEY.OpenSubKey(subKeyPath, true);
                // Create runs only when the key is missing. If Create fails, or the reopen still
                // gives null, SetValue throws and the catch returns false.
                if (moduleKey == null && Create(subKeyPath))
                {
                    moduleKey = CU_HKEY.OpenSubKey(subKeyPath, true);
                }
                moduleKey.SetValue(name, tovalue);
                return true;
            }
            catch
            {
                // Any exception, including a denied write, becomes false instead of propagating.
                return false;
            }
        }
        /// <summary>
        /// Works like the string overload, except that SetValue given an int stores it as a DWORD
        /// value.
        /// </summary>
        public static bool Write(OnimushaType type, OnimushaModule onimushaModule, string name, int tovalue)
        {
            try
            {
                string subKeyPath = "";
                RegistryKey CU_HKEY = Registry.CurrentUser;
                if (type == OnimushaType.EXPORTER)
                {
                    subKeyPath = SOFTWARE + "\\" + COMPANYNNAME + "\\" + PROJECTNAME + "\\" + VERSION + "\\"
                        + EXPORTERAPPLICATIONNAME + "\\" + onimushaModule;
                }
                RegistryKey moduleKey = CU_HKEY.OpenSubKey(subKeyPath, true);
                if (moduleKey == null && Create(subKeyPath))
                {
                    moduleKey = CU_HKEY.OpenSubKey(subKeyPath, true);
                }
                moduleKey.SetValue(name, tovalue);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Creates the subkey path under HKEY_CURRENT_USER, including any missing intermediate
        /// keys. It returns true on success and false on any exception.
        /// </summary>
        public static bool Create(string subkey)
        {
            try
            {
                RegistryKey CurrentUser = Registry.CurrentUser;
                // The key opened here is not used; CreateSubKey below works relative to the user
                // root.
                CurrentUser.OpenSubKey(SOFTWARE, true);
                CurrentUser.CreateSubKey(subkey);
                return true;
            }
            catch
            {
                return false;
            }
        }
	}
}
