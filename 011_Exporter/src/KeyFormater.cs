namespace Exporter {

    #region

    using System;

    #endregion

    internal static class KeyFormater {

        #region Constants

        /// <summary>
        /// key of file path.
        /// </summary>
        internal const string PATH = "path";

        /// <summary>
        /// key of file id.
        /// </summary>
        internal const string FILE = "files";

        /// <summary>
        /// key of contents id.
        /// </summary>
        internal const string CONTENTS = "contentslist";

        #endregion

        #region Static Fields

        /// <summary>
        /// Entries are lower case because lookups lower the key first; the Is* methods read this
        /// array by index, so the order must stay fixed.
        /// </summary>
        private static string[] m_keyList = new[] { "folderlist", "path", "contentsgrouplist", "contentslist", "files" };

        #endregion

        #region Methodss

        /// <summary>
        /// the key whether is existed.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <returns>
        /// </returns>
        internal static bool IsUseable(string key) {
            // Matching is case-insensitive; null or empty keys are never usable.
            return KeyFormater.IsValid(m_keyList, key);
        }

        /// <summary>
        /// the key whether is key of group_list.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <returns>
        /// </returns>
        internal static bool IsFolderList(string key) {
            // Index 0 is the folder list key; null or empty keys return false instead of throwing.
            if (string.IsNullOrEmpty(key) == false && key.ToLower() == m_keyList[0]) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// the key whether is key of contents_group_list.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <returns>
        /// </returns>
        internal static bool IsContentsGroupList(string key) {
            // Index 2 is the contents group list key.
            if (string.IsNullOrEmpty(key) == false && key.ToLower() == m_keyList[2]) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// the key whether is key of path.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <returns>
        /// </returns>
        internal static bool IsPath(string key) {
            // Index 1 is the path key.
            if (string.IsNullOrEmpty(key) == false && key.ToLower() == m_keyList[1]) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// the key whether is key of file_id.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <returns>
        /// </returns>
        internal static bool IsFile(string key) {
            // Index 4 is the files key.
            if (string.IsNullOrEmpty(key) == false && key.ToLower() == m_keyList[4]) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// determine exits in key.
        /// </summary>
        /// <param name="keys">
        /// The keys.
        /// </param>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <returns>
        /// </returns>
        internal static bool IsValid(string[] keys, string key) {
            // Only the incoming key is lowered, so entries in keys must already be lower case to
            // match; keys must not be null when key is non-empty.
            if (string.IsNullOrEmpty(key) == false) {
                for (int i = 0;
                     i < keys.Length;
                     i++) {
                    if (key.ToLower() == keys[i]) {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion
    }
}
