/*
 * Reads an XML configuration file of defaults, date-pattern mappings and per-LCID video formats,
 * then answers video format, date format and first-day-of-week queries for the current culture.
 * The constructor loads the file through three passes over the root's child elements, then builds
 * a CultureInfo from CultureInfo.CurrentCulture's LCID. Each getter throws unless loading
 * finished, falls back to the configured defaults when no culture could be built, and otherwise
 * consults the loaded lists or the culture itself.
 */
namespace weltevia
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using System.Globalization;

    /// <summary>
    /// 国際化対応を行うための設定を扱うクラス。
    /// </summary>
    public class RegionConfig
    {
        /// <summary>
        /// ビデオフォーマットを表現する列挙型。
        /// </summary>
        public enum VideoFormat
        {
            /// <summary>PAL 方式。</summary>
            PAL = 0,
            /// <summary>NTSC 方式。</summary>
            NTSC = 1
        };

        /// <summary>
        /// 日付書式を表現する列挙型。
        /// </summary>
        public enum DateFormat
        {
            /// <summary>yyyy/MM/dd。</summary>
            YYYYMMDD_SLASH = 0,
            /// <summary>dd/MM/yyyy。</summary>
            DDMMYYYY_SLASH = 1,
            /// <summary>MM/dd/yyyy。</summary>
            MMDDYYYY_SLASH = 2,
            /// <summary>yyyy.MM.dd。</summary>
            YYYYMMDD_POINT = 3,
            /// <summary>dd.MM.yyyy。</summary>
            DDMMYYYY_POINT = 4,
            /// <summary>MM.dd.yyyy。</summary>
            MMDDYYYY_POINT = 5,
            /// <summary>yyyy-MM-dd。</summary>
            YYYYMMDD_HYPHEN = 6,
            /// <summary>dd-MM-yyyy。</summary>
            DDMMYYYY_HYPHEN = 7,
            /// <summary>MM-dd-yyyy。</summary>
            MMDDYYYY_HYPHEN = 8
        };

        /// <summary>
        /// Element and attribute names and video format values; each is matched case-sensitively
        /// against the XML, so "pal" or "Default" is not recognised.
        /// </summary>
        private const String TAG_DEFAULT = "default";
        private const String TAG_VIDEO_FORMAT = "videoFormat";
        private const String TAG_DATE_FORMAT = "dateFormat";
        private const String TAG_FIRST_DAY_OF_WEEK = "firstDayOfWeek";
        private const String TAG_DATE_FORMAT_LIST = "dateFormatList";
        private const String TAG_SRC = "src";
        private const String TAG_DEST = "dest";
        private const String TAG_REGION_LIST = "regionList";
        private const String TAG_REGION = "region";
        private const String TAG_PAL = "PAL";
        private const String TAG_NTSC = "NTSC";
        private const String TAG_LCID = "lcid";

        /// <summary>
        /// The index of each pattern equals the value of the matching DateFormat member, so this
        /// order must stay in step with that enum.
        /// </summary>
        private static String[] DateFormatStrings = {
                "yyyy/MM/dd",
                "dd/MM/yyyy",
                "MM/dd/yyyy",
                "yyyy.MM.dd",
                "dd.MM.yyyy",
                "MM.dd.yyyy",
                "yyyy-MM-dd",
                "dd-MM-yyyy",
                "MM-dd-yyyy"
            };

        /// <summary>
        /// Set to true only after the file loads and all three read passes succeed; every public
        /// getter and setLCID throw while it is false.
        /// </summary>
        private bool m_readConfig;

        /// <summary>
        /// One regionList entry, pairing a numeric LCID with the video format to use for it.
        /// </summary>
        private class region
        {
            public VideoFormat VideoFormat;
            public int LCID;
        }

        /// <summary>
        /// One dateFormatList entry: src is compared with a culture's ShortDatePattern, and dest
        /// names one of the DateFormatStrings patterns.
        /// </summary>
        private class dateFormatExchange
        {
            public String src;
            public String dest;
        }

        private List<region> m_regionList;
        private List<dateFormatExchange> m_dateFormatList;

        private VideoFormat m_defaultVideoFormat;
        private DateFormat m_defaultDateFormat;
        private DayOfWeek m_defaultfirstDayOfWeek;

        /// <summary>
        /// Left null when no CultureInfo could be built for the LCID, which sends every getter to
        /// its default value.
        /// </summary>
        private CultureInfo m_culture;

        /// <summary>
        /// Private, so an instance can only be created from a configuration file path.
        /// </summary>
        private RegionConfig()
        {
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="configurationFilePath">設定ファイルへのパス。</param>
        public RegionConfig(String configurationFilePath)
        {
            // Must run before setLCID, which throws unless the configuration has been read; a load
            // or parse failure propagates out of the constructor.
            readConfigFile(configurationFilePath);

            CultureInfo ci = CultureInfo.CurrentCulture;
            setLCID(ci.LCID);
        }

        private void setLCID(int lcid)
        {
            // The culture is only set after a successful load.
            if (!m_readConfig)
            {
                throw new Exception();
            }
            // A failure building the CultureInfo is swallowed, leaving m_culture unchanged.
            try
            {
                m_culture = new CultureInfo(lcid, false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// VideoFormat を返す。
        /// </summary>
        /// <returns>VideoFormat を返す。読み込んだ設定が不正な場合は VideoFormat.PAL を返す。</returns>
        public VideoFormat GetVideoFormat()
        {
            if (!m_readConfig)
            {
                throw new Exception();
            }

            //リージョン設定がされていない場合はデフォルトの VideoFormat を返す。
            if (m_culture == null)
            {
                // When the file has no default/videoFormat element this is the enum's zero value,
                // PAL.
                return m_defaultVideoFormat;
            }

            //現在の言語に対応する VideoFormat を返す。
            foreach (region r in m_regionList)
            {
                // The first entry whose LCID matches wins, so a duplicate LCID later in the list
                // has no effect.
                if (r.LCID == m_culture.LCID) return r.VideoFormat;
            }

            //現在の言語が設定されていない場合はデフォルトの VideoFormat を返す。
            return m_defaultVideoFormat;
        }

        /// <summary>
        /// DateFormat を返す。
        /// </summary>
        /// <returns>DateFormat を返す。読み込んだ設定が不正な場合は DateFormat.YYYYMMDD_SLASH を返す。</returns>
        public DateFormat GetDateFormat()
        {
            if (!m_readConfig)
            {
                throw new Exception();
            }

            //リージョン設定がされていない場合はデフォルトの DateFormat を返す。
            if (m_culture == null)
            {
                return m_defaultDateFormat;
            }

            //現在の言語に対応する DateFormat を返す。
            foreach (dateFormatExchange df in m_dateFormatList)
            {
                // The match is an exact string comparison, so a culture with ShortDatePattern
                // "M/d/yyyy" only matches an entry whose src is exactly "M/d/yyyy". The dest
                // string is converted only here, when an entry matches.
                if (df.src == m_culture.DateTimeFormat.ShortDatePattern)
                    return getDateFormatFromString(df.dest);
            }
            //現在の言語が設定されていない場合はデフォルトの DateFormat を返す。
            return m_defaultDateFormat;
        }

        /// <summary>
        /// FirstDayOfWeek を返す。
        /// </summary>
        /// <returns>FirstDayOfWeek を返す。読み込んだ設定が不正な場合は Sunday を返す。</returns>
        public DayOfWeek GetFirstDayOfWeek()
        {
            if (!m_readConfig)
            {
                throw new Exception();
            }

            //リージョン設定がされていない場合はデフォルトの FirstDayOfWeek を返す。
            if (m_culture == null)
            {
                // With no default/firstDayOfWeek element this is the zero value, DayOfWeek.Sunday.
                return m_defaultfirstDayOfWeek;
            }

            try
            {
                return m_culture.DateTimeFormat.FirstDayOfWeek;
            }
            catch (Exception)
            {
                return m_defaultfirstDayOfWeek;
            }

        }

        private void readConfigFile(String configurationFilePath)
        {
            // Resetting the flag and both lists before loading leaves the getters unusable if any
            // step below throws.
            m_readConfig = false;
            m_regionList = new List<region>();
            m_dateFormatList = new List<dateFormatExchange>();

            //設定ファイル読み込み。
            XmlDocument doc = new XmlDocument();
            // With no resolver, XmlDocument does not fetch external resources such as external
            // DTDs or entities referenced by the file.
            doc.XmlResolver = null;
            try
            {
                doc.Load(configurationFilePath);

                readDefault(doc);
                readDateFormatList(doc);
                readRegionList(doc);

                // Reached only after all three passes succeed, so a bad entry anywhere leaves the
                // object unusable.
                m_readConfig = true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void readDefault(XmlDocument doc)
        {
            XmlElement root = doc.DocumentElement;
            // The foreach casts every child node to XmlElement, so a comment or text node directly
            // under the root raises InvalidCastException. The same applies inside each list
            // element below.
            foreach (XmlElement child in root.ChildNodes)
            {
                if (TAG_DEFAULT.CompareTo(child.Name) == 0)
                {
                    foreach (XmlElement o in child.ChildNodes)
                    {
                        if (TAG_VIDEO_FORMAT.CompareTo(o.Name) == 0)
                        {
                            m_defaultVideoFormat = getVideoFormatFromString(o.InnerText);
                        }
                        if (TAG_DATE_FORMAT.CompareTo(o.Name) == 0)
                        {
                            m_defaultDateFormat = getDateFormatFromString(o.InnerText);
                        }
                        if (TAG_FIRST_DAY_OF_WEEK.CompareTo(o.Name) == 0)
                        {
                            // The text is parsed as an integer and cast to DayOfWeek, so "1" gives
                            // Monday. If several default elements appear, later values overwrite
                            // earlier ones.
                            m_defaultfirstDayOfWeek = (DayOfWeek)int.Parse(o.InnerText);
                        }
                    }
                }
            }
        }

        private void readDateFormatList(XmlDocument doc)
        {
            XmlElement root = doc.DocumentElement;
            // Entries are appended in document order across every dateFormatList element, and
            // GetDateFormat stops at the first src that matches.
            foreach (XmlElement child in root.ChildNodes)
            {
                if (TAG_DATE_FORMAT_LIST.CompareTo(child.Name) == 0)
                {
                    foreach (XmlElement o in child.ChildNodes)
                    {
                        dateFormatExchange df = new dateFormatExchange();
                        df.src = o.GetAttribute(TAG_SRC);
                        df.dest = o.GetAttribute(TAG_DEST);
                        if ((df.src == null) | (df.dest == null))
                        {
                            throw new Exception();
                        }
                        // Both attributes are stored as text; dest is not checked against
                        // DateFormatStrings until a lookup matches it.
                        m_dateFormatList.Add(df);
                    }
                }
            }
        }

        private void readRegionList(XmlDocument doc)
        {
            XmlElement root = doc.DocumentElement;
            foreach (XmlElement child in root.ChildNodes)
            {
                if (TAG_REGION_LIST.CompareTo(child.Name) == 0)
                {
                    // Each child element becomes one region entry, whatever its element name.
                    foreach (XmlElement o in child.ChildNodes)
                    {
                        region r = new region();
                        // The lcid attribute must be a decimal integer. A missing attribute gives
                        // an empty string, which int.Parse rejects, so loading fails.
                        r.LCID = int.Parse(o.GetAttribute(TAG_LCID));
                        r.VideoFormat = getVideoFormatFromString(o.GetAttribute(TAG_VIDEO_FORMAT));
                        m_regionList.Add(r);
                    }
                }
            }
        }

        private VideoFormat getVideoFormatFromString(String str)
        {
            // Only the exact strings "PAL" and "NTSC" are accepted; anything else, including an
            // empty string, throws.
            if (str == TAG_PAL)
            {
                return VideoFormat.PAL;
            }
            else if (str == TAG_NTSC)
            {
                return VideoFormat.NTSC;
            }
            throw new Exception();
        }

        private DateFormat getDateFormatFromString(String str)
        {
            // Linear search over the nine patterns: "dd.MM.yyyy" is found at index 4 and returned
            // as DDMMYYYY_POINT.
            for (int i = 0; i < DateFormatStrings.Length; i++)
            {
                if (DateFormatStrings[i].CompareTo(str) == 0)
                {
                    return (DateFormat)i;
                }
            }
            // An unknown pattern throws. During loading this aborts the constructor, and during
            // GetDateFormat it propagates to the caller.
            throw new Exception();
        }
    }
}
