/*
 * Singleton comparer that orders JALNOTIAImage items by creation time first, then by file name,
 * then by folder. It uses the same name and folder tie-breaks as MaterialFileNameComparer, but
 * with the date as the main key.
 */
using System;
using System.IO;
using OnimushaUICommon;

namespace Exporter.MainUICollection
{
    /// <summary>
    /// 实，虚素材RecordTime比较器
    /// </summary>
    public class MaterialRecorderTimeComparer : IMaterialComparer
    {
        private const int BIG = 1;
        private const int SMALL = -1;

        private static MaterialRecorderTimeComparer materialRecorderTimeComparer;

        private MaterialRecorderTimeComparer() { }


        public static MaterialRecorderTimeComparer GetRecordTimeComparer()
        {
            if (null == materialRecorderTimeComparer)
            {
                materialRecorderTimeComparer = new MaterialRecorderTimeComparer();
            }
            return materialRecorderTimeComparer;
        }

        #region IMaterialComparer Members

        public int Compare(JALNOTIAImage leftMaterial, JALNOTIAImage rightMaterial)
        {
            // Both CreateDate strings are parsed on every comparison with DateTime.Parse in the
            // current culture, and an unparsable date throws FormatException.
            DateTime leftMaterialTime = DateTime.Parse(leftMaterial.CreateDate);
            DateTime rightMaterialTime = DateTime.Parse(rightMaterial.CreateDate);

            // Equal ticks fall through to a logical name comparison without extension, so "a9"
            // sorts before "a10". Missing files have empty names and tie, which leaves the
            // directory to decide.
            if (leftMaterialTime.Ticks == rightMaterialTime.Ticks)
            {
                int flag = IFRecorderTimeEquals(ShortFileNameConverter.GetShortFileName(leftMaterial.FileName), ShortFileNameConverter.GetShortFileName(rightMaterial.FileName));
                if (flag == 0)
                {
                    return IFShortFileNameEquals(Path.GetDirectoryName(leftMaterial.FileName), Path.GetDirectoryName(rightMaterial.FileName));
                }

                return flag;
            }

            // The ticks already differ here, so the result is -1 when the left time is earlier and
            // 1 when it is later.
            if (leftMaterialTime.Ticks <= rightMaterialTime.Ticks)
            {
                return SMALL;
            }
            else
            {
                return BIG;
            }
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
