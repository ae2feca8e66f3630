/*
 * Reads, writes and deletes string and integer settings in the Windows registry under two fixed
 * paths. One is a per-module application key built from the constants below plus the module name;
 * the other is a shared General key. Reads look in HKEY_CURRENT_USER first and can fall back to
 * HKEY_LOCAL_MACHINE, so a per-user value overrides a machine-wide one. Writes and deletes touch
 * only HKEY_CURRENT_USER, and a write creates the key if it is missing. Reads return the value as
 * text, or null when no matching value is found.
 */
using System;
using Microsoft.Win32;
using System.Windows;

namespace Exporter
{
    class RegisterEditor
    {
        /// <summary>
        /// Software
        /// </summary>
        private const string SOFTWARE = "Software";
        /// <summary>
        /// Exporter
        /// </summary>
        private const string EXPORTERAPPLICATIONNAME = "Exporter";
        /// <summary>
        /// Importer
        /// </summary>
        private const string IMPORTERAPPLICATIONNAME = "Importer";


        /// <summary>
        /// 公司名
        /// </summary>
        private const string COMPANYNNAME = "Sony Corporation";

        /// <summary>
        /// 项目名
        /// </summary>
        private const string PROJECTNAME = "PELVOVAN VP Utilities";
        /// <summary>
        /// 公共名
        /// </summary>
        private const string COMMOMPROJECTNAME = "PELVOVAN VP Common";
        /// <summary>
        /// 公共名
        /// </summary>
        private const string COMMOM = "Common";
        /// <summary>
        /// 主菜单名
        /// </summary>
        private const string GENERAL = "General";
        /// <summary>
        /// 版本号
        /// </summary>
        private const string VERSION = "1.0";
        /// <summary>
        /// Name of the one common setting that ReadCommon never looks up in HKEY_LOCAL_MACHINE.
        /// </summary>
        private const string VIDEOMODE = "VideoMode";
        /// <summary>
        /// 读取注册表
        /// </summary>
        /// <param name="type">App类型,Exporter 或 Importer</param>
        /// <param name="onimushaModule">用户使用的模块</param>
        /// <param name="name">取得的键名</param>
        /// <returns></returns>
        public static string Read(OnimushaType type, OnimushaModule onimushaModule, string name)
        {
            string str = null;
            string subkey = "";

            // Only EXPORTER builds a path. It joins Software, the company, the project, the
            // version, Exporter and the module's enum name with backslashes, so the module becomes
            // the last path segment.
            if (type == OnimushaType.EXPORTER)
            {
                subkey = SOFTWARE + "\\" + COMPANYNNAME + "\\" + PROJECTNAME + "\\" + VERSION + "\\" + EXPORTERAPPLICATIONNAME + "\\" + onimushaModule;
            }

            // HKEY_CURRENT_USER is searched before HKEY_LOCAL_MACHINE, which lets a per-user value
            // take precedence over the machine-wide one.
            RegistryKey key1 = Registry.CurrentUser;
            RegistryKey key2 = Registry.LocalMachine;
            // The per-user key is opened with write access. When it does not exist, the else
            // branch below searches only the machine key.
            RegistryKey aimKey = key1.OpenSubKey(subkey, true);

            if (aimKey != null)
            {
                string[] ArrayName = aimKey.GetSubKeyNames();
                string[] GetName = aimKey.GetValueNames();

                // A key with no values skips the loop. A matching value is returned at once as
                // text via ToString, so an integer written by the Int32 Write overload comes back
                // as, for example, "5".
                if (ArrayName.Length > 0 || GetName.Length > 0)
                {
                    foreach (string Name in GetName)
                    {
                        if (Name == name)
                        {
                            str = aimKey.GetValue(name).ToString();
                            return str;
                        }
                    }
                }

                // Reached when the per-user key exists but lacks the value. The machine key is
                // then opened read-only and searched the same way.
                aimKey = key2.OpenSubKey(subkey, false);
                if (aimKey != null)
                {
                    ArrayName = aimKey.GetSubKeyNames();
                    GetName = aimKey.GetValueNames();

                    if (ArrayName.Length > 0 || GetName.Length > 0)
                    {
                        foreach (string Name in GetName)
                        {
                            if (Name == name)
                            {
                                str = aimKey.GetValue(name).ToString();
                                return str;
                            }
                        }
                    }
                }
            }
            else
            {
                // There is no per-user key, so only the machine key is searched. Here the loop
                // keeps running after a match, but value names are unique within a key, so the
                // result is the same.
                aimKey = key2.OpenSubKey(subkey, false);
                if (aimKey != null)
                {
                    string[] ArrayName = aimKey.GetSubKeyNames();
                    string[] GetName = aimKey.GetValueNames();

                    if (ArrayName.Length > 0 || GetName.Length > 0)
                    {
                        foreach (string Name in GetName)
                        {
                            if (Name == name)
                            {
                                str = aimKey.GetValue(name).ToString();
                            }
                        }
                    }
                }

            }

            // Null when neither hive holds the value.
            return str;
        }
        ///<summary>
        ///读取注册表(OldValue)
        ///</summary>
        ///<param name="name">取得的键名</param>
        ///<returns></returns>
        public static string ReadCommon(string name)
        {
            string str = null;

            string subkey = "";

            // The path is Software, the company, the common project name and General; no module
            // segment is added.
            subkey = SOFTWARE + "\\" + COMPANYNNAME + "\\" + COMMOMPROJECTNAME + "\\" + GENERAL;

            RegistryKey key1 = Registry.CurrentUser;
            RegistryKey key2 = Registry.LocalMachine;
            // As in Read, HKEY_CURRENT_USER wins: a value found there is returned without looking
            // at the machine key.
            RegistryKey aimKey = key1.OpenSubKey(subkey, true);

            if (aimKey != null)
            {
                string[] ArrayName = aimKey.GetSubKeyNames();
                string[] GetName = aimKey.GetValueNames();

                if (ArrayName.Length > 0 || GetName.Length > 0)
                {
                    foreach (string Name in GetName)
                    {
                        if (Name == name)
                        {
                            str = aimKey.GetValue(name).ToString();
                            return str;
                        }
                    }
                }
                // VideoMode is read from the per-user key only. If HKEY_CURRENT_USER lacks it, the
                // method returns null instead of consulting the machine key; any other name falls
                // back to HKEY_LOCAL_MACHINE.
                if (!name.Equals(VIDEOMODE))
                {
                    aimKey = key2.OpenSubKey(subkey, false);
                    if (aimKey != null)
                    {
                        ArrayName = aimKey.GetSubKeyNames();
                        GetName = aimKey.GetValueNames();

                        if (ArrayName.Length > 0 || GetName.Length > 0)
                        {
                            foreach (string Name in GetName)
                            {
                                if (Name == name)
                                {
                                    str = aimKey.GetValue(name).ToString();
                                    return str;
                                }
                            }
                        }
                    }
                }

            }
            else
            {
                // The same VideoMode rule applies when the per-user key is missing entirely, so
                // ReadCommon("VideoMode") then returns null without any further registry access.
                if (!name.Equals(VIDEOMODE))
                {
                    aimKey = key2.OpenSubKey(subkey, false);
                    if (aimKey != null)
                    {
                        string[] ArrayName = aimKey.GetSubKeyNames();
                        string[] GetName = aimKey.GetValueNames();

                        if (ArrayName.Length > 0 || GetName.Length > 0)
                        {
                            foreach (string Name in GetName)
                            {
                                if (Name == name)
                                {
                                    str = aimKey.GetValue(name).ToString();
                                }
                            }
                        }
                    }
                }
            }

            return str;
        }

        ///<summary>
        ///读取注册表(OldValue)
        ///</summary>
        ///<param name="name">取得的键名</param>
        ///<returns></returns>
        public static string ReadCtoD(string name)
        {
            string str = null;

            // A fixed HKEY_LOCAL_MACHINE path, separate from the application paths above. It is
            // opened read-only and has no per-user lookup.
            string subkey = @"Software\Sony Corporation\Click to DVD 2\3.0";

            RegistryKey key2 = Registry.LocalMachine;

            RegistryKey aimKey = key2.OpenSubKey(subkey, false);

            if (aimKey != null)
            {
                string[] GetName = aimKey.GetValueNames();

                if (GetName.Length > 0)
                {
                    foreach (string Name in GetName)
                    {
                        if (Name == name)
                        {
                            str = aimKey.GetValue(name).ToString();
                            // Stops at the first match; null is returned if the key or the value
                            // is absent.
                            break;
                        }
                    }
                }
            }

            return str;
        }

        ///<summary>
        ///写注册表
        ///</summary>
        ///<param name="type">App类型,Exporter 或 Importer</param>
        ///<param name="onimushaModule">用户使用的模块</param>
        ///<param name="name">要修改的键名</param>
        ///<param name="tovalue">修改后的值</param>
        ///<returns>bool值</returns>
        public static bool Write(OnimushaType type, OnimushaModule onimushaModule, string name, string tovalue)
        {
            // Opens the per-user module key with write access and creates it through Create when
            // absent. Any failure, including SetValue on a key that still could not be opened, is
            // caught and reported as false rather than thrown.
            try
            {
                string SubKey = "";

                RegistryKey key1 = Registry.CurrentUser;
                RegistryKey key2 = Registry.LocalMachine;

                if (type == OnimushaType.EXPORTER)
                {
                    SubKey = SOFTWARE + "\\" + COMPANYNNAME + "\\" + PROJECTNAME + "\\" + VERSION + "\\" + EXPORTERAPPLICATIONNAME + "\\" + onimushaModule;
                }

                RegistryKey AimKey = key1.OpenSubKey(SubKey, true);

                if (AimKey == null)
                {

                    if (Create(SubKey))
                    {
                        // Reopened with write access after creation, because Create does not
                        // return the key.
                        AimKey = key1.OpenSubKey(SubKey, true);
                    }
                }


                // The string overload stores a registry string value and the Int32 overload below
                // stores a DWORD; both read back through ToString as text.
                AimKey.SetValue(name, tovalue);

                return true;
            }
            catch { return false; }
        }
        ///<summary>
        ///写注册表
        ///</summary>
        ///<param name="name">要修改的键名</param>
        ///<param name="tovalue">修改后的值</param>
        ///<returns>bool值</returns>
        public static bool WriteCommon(string name, string tovalue)
        {
            // Same steps as Write, but on the shared General key under the common project, with no
            // module segment.
            try
            {
                string SubKey = "";

                RegistryKey key1 = Registry.CurrentUser;
                RegistryKey key2 = Registry.LocalMachine;

                SubKey = SOFTWARE + "\\" + COMPANYNNAME + "\\" + COMMOMPROJECTNAME+"\\"+ GENERAL; 

                RegistryKey AimKey = key1.OpenSubKey(SubKey, true);

                if (AimKey == null)
                {

                    if (Create(SubKey))
                    {
                        AimKey = key1.OpenSubKey(SubKey, true);
                    }
                }


                // Writes only to HKEY_CURRENT_USER, so later ReadCommon calls find this value
                // before any machine-wide one.
                AimKey.SetValue(name, tovalue);

                return true;
            }
            catch { return false; }
        }
        ///<summary>
        ///写注册表
        ///</summary>
        ///<param name="type">App类型,Exporter 或 Importer</param>
        ///<param name="onimushaModule">用户使用的模块</param>
        ///<param name="name">要修改的键名</param>
        ///<param name="tovalue">修改后的值</param>
        ///<returns>bool值</returns>
        public static bool Write(OnimushaType type, OnimushaModule onimushaModule, string name, Int32 tovalue)
        {
            // Int32 counterpart of the string Write; only the kind of stored value differs.
            try
            {
                string SubKey = "";

                RegistryKey key1 = Registry.CurrentUser;
                RegistryKey key2 = Registry.LocalMachine;

                if (type == OnimushaType.EXPORTER)
                {
                    SubKey = SOFTWARE + "\\" + COMPANYNNAME + "\\" + PROJECTNAME + "\\" + VERSION + "\\" + EXPORTERAPPLICATIONNAME + "\\" + onimushaModule;
                }

                RegistryKey AimKey = key1.OpenSubKey(SubKey, true);

                if (AimKey == null)
                {

                    if (Create(SubKey))
                    {
                        AimKey = key1.OpenSubKey(SubKey, true);
                    }
                }

                AimKey.SetValue(name, tovalue);

                return true;
            }
            catch { return false; }

        }
        ///<summary>
        ///写注册表
        ///</summary>
        ///<param name="name">要修改的键名</param>
        ///<param name="tovalue">修改后的值</param>
        ///<returns>bool值</returns>
        public static bool WriteCommon(string name, Int32 tovalue)
        {
            // Int32 counterpart of the string WriteCommon.
            try
            {
                string SubKey = "";

                RegistryKey key1 = Registry.CurrentUser;
                RegistryKey key2 = Registry.LocalMachine;

                SubKey = SOFTWARE + "\\" + COMPANYNNAME + "\\" + COMMOMPROJECTNAME + "\\" + GENERAL; 

                RegistryKey AimKey = key1.OpenSubKey(SubKey, true);

                if (AimKey == null)
                {

                    if (Create(SubKey))
                    {
                        AimKey = key1.OpenSubKey(SubKey, true);
                    }
                }

                AimKey.SetValue(name, tovalue);

                return true;
            }
            catch { return false; }

        }

        ///<summary>
        ///新建注册表项
        ///</summary>
        ///<param name="subkey">子项目名称</param>
        ///<returns>bool值</returns>
        public static bool Create(string subkey)
        {
            // Creates the whole subkey path under HKEY_CURRENT_USER. CreateSubKey makes any
            // missing intermediate keys and simply opens the key if it already exists. Any
            // exception returns false; the callers then reach SetValue with a null key, which they
            // catch and also report as false.
            try
            {
                RegistryKey key1 = Registry.CurrentUser;

                RegistryKey AimKey = key1.OpenSubKey(SOFTWARE, true);

                key1.CreateSubKey(subkey);

                return true;
            }
            catch
            { return false; }
        }

        /// <summary>
        /// 删除注册表
        /// </summary>
        /// <param name="type">App类型,Exporter 或 Importer</param>
        /// <param name="onimushaModule">用户使用的模块</param>
        /// <param name="name">取得的键名</param>
        public static void Delete(OnimushaType type, OnimushaModule onimushaModule, string name)
        {
            // Removes one value from the per-user module key only and never touches the machine
            // key. A missing key or value is skipped, and any exception is swallowed, so the
            // caller gets no signal either way.
            try
            {
                string subkey = "";
                RegistryKey key = Registry.CurrentUser;

                if (type == OnimushaType.EXPORTER)
                {
                    subkey = SOFTWARE + "\\" + COMPANYNNAME + "\\" + PROJECTNAME + "\\" + VERSION + "\\" + EXPORTERAPPLICATIONNAME + "\\" + onimushaModule;
                }

                RegistryKey aimKey = key.OpenSubKey(subkey, true);
                // A null from GetValue means the value is absent; checking first keeps DeleteValue
                // from throwing for a missing value.
                if (aimKey != null && aimKey.GetValue(name) != null)
                {
                    aimKey.DeleteValue(name);
                }
            }
            catch { }
        }

        /// <summary>
        /// 根据访问级别读取注册表数据
        /// </summary>
        /// <param name="type">App类型，Exporter或Importer</param>
        /// <param name="onimushaModule">用户使用的模块</param>
        /// <param name="name">注册表项名字</param>
        /// <returns>注册表项内容，如果为空返回null</returns>
        public static string ReadCurrentUser(OnimushaType type, OnimushaModule onimushaModule, string name)
        {
            // Same lookup as Read, but limited to HKEY_CURRENT_USER with no machine fallback. A
            // value present only under HKEY_LOCAL_MACHINE yields null here, while Read would
            // return it.
            string str = null;
            string subkey = "";

            if (type == OnimushaType.EXPORTER)
            {
                subkey = SOFTWARE + "\\" + COMPANYNNAME + "\\" + PROJECTNAME + "\\" + VERSION + "\\" + EXPORTERAPPLICATIONNAME + "\\" + onimushaModule;
            }

            RegistryKey key = Registry.CurrentUser;                        
            RegistryKey aimKey = key.OpenSubKey(subkey, true);

            if (aimKey != null)
            {
                string[] ArrayName = aimKey.GetSubKeyNames();
                string[] GetName = aimKey.GetValueNames();

                // Returns at the first matching name; a missing key or value gives null.
                if (ArrayName.Length > 0 || GetName.Length > 0)
                {
                    foreach (string Name in GetName)
                    {
                        if (Name == name)
                        {
                            str = aimKey.GetValue(name).ToString();
                            return str;
                        }
                    }
                }
            }

            return str;
        }
    }
}
