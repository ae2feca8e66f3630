/*
 * Singleton comparer that orders JALNOTIAImage items by file name, then by folder, then by
 * creation date. Names are compared without their extension using StrCmpLogicalW, so runs of
 * digits compare as numbers. Ties fall to the directory path, and then to CreateDate parsed with
 * DateTime.Parse.
 */
using System;
using System.IO;
using OnimushaUICommon;


namespace Exporter.MainUICollection
{
    /// <summary>
    /// 实 虚比较器 文件名升序
    /// </summary>
    public class MaterialFileNameComparer : IMaterialComparer
    {
        private const int BIG = 1;
        private const int SMALL = -1;

        private static MaterialFileNameComparer materialFileNameComparer;

        private MaterialFileNameComparer() { }


        /// <summary>
        /// Creates the shared instance on the first call. The private constructor keeps callers
        /// from making other instances.
        /// </summary>
        public static MaterialFileNameComparer GetFileNameComparer()
        {
            if (null == materialFileNameComparer)
            {
                materialFileNameComparer = new MaterialFileNameComparer();
            }
            return materialFileNameComparer;
        }

        #region IMaterialComparer Members

        public int Compare(JALNOTIAImage leftMaterial, JALNOTIAImage rightMaterial)
        {
            // GetShortFileName returns an empty string for files that do not exist, so two missing
            // files tie here and are ordered by directory. For example, "clip2" sorts before
            // "clip10" because 2 and 10 are compared as numbers.
            int flag = IFRecorderTimeEquals(ShortFileNameConverter.GetShortFileName(leftMaterial.FileName),
                ShortFileNameConverter.GetShortFileName(rightMaterial.FileName));

            if (flag == 0)
            {
                flag = IFShortFileNameEquals(Path.GetDirectoryName(leftMaterial.FileName), Path.GetDirectoryName(rightMaterial.FileName));
                if (flag == 0)
                {
                    // DateTime.Parse uses the current culture and throws FormatException if
                    // CreateDate cannot be parsed, which aborts the sort.
                    DateTime leftMaterialTime = DateTime.Parse(leftMaterial.CreateDate);
                    DateTime rightMaterialTime = DateTime.Parse(rightMaterial.CreateDate);
                    if (leftMaterialTime.Ticks != rightMaterialTime.Ticks)
                    {
                        if (leftMaterialTime.Ticks <= rightMaterialTime.Ticks)
                        {
                            return SMALL;
                        }
                        else
                        {
                            return BIG;
                        }
                    }
                    else
                        return flag;
                }
                else
                    return flag;
            }
            else
                return flag;
        }
        #endregion

        private int IFRecorderTimeEquals(string leftFileName, string rightFileName)
        {
            return StringLogicalComparer.StrCmpLogicalW(leftFileName, rightFileName);

        }

        private int IFShortFileNameEquals(string leftFilePath, string rightFilePath)
        {
            return StringLogicalComparer.StrCmpLogicalW(leftFilePath, rightFilePath);
        }
    }
}
