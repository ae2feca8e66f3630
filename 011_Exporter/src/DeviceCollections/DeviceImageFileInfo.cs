/*
 * Holds display data for one image file: path, name, length, creation text and an optional
 * BitmapSource, each stored as given with no validation. ImageSourceFile rereads the file on every
 * get, copies its bytes into memory and decodes a BitmapImage from that copy. The constructor
 * pulls a StringLoader from the application's resources, so it needs a running WPF Application
 * that holds that resource.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Exporter.DeviceCollections
{
    public class DeviceImageFileInfo
    {
        /// <summary>
        /// FileInfoのメンバ変数
        /// </summary>
        string m_fileName;
        string m_filePath;
        double m_fileSize;
        string m_stringSize;
        string m_createTime;
        StringLoader stringLoader;
        double m_fileLength;
        BitmapSource m_source;

        public string FileName
        {
            get { return m_fileName; }
            set { m_fileName = value; }
        }
        public BitmapSource Source
        {
            get { return m_source; }
            set { m_source = value; }
        }

        /// <summary>
        /// Returns the text in m_stringSize, not the numeric length. The constructor never sets it,
        /// so it is null until assigned from outside.
        /// </summary>
        public string FileSize
        {
            get
            {
                return m_stringSize;
            }
            set { m_stringSize = value; }
        }




        public string FilePath
        {
            get
            {
                return m_filePath;
            }
            set
            {
                m_filePath = value;
            }
        }

        public double FileLength
        {
            get
            {
                return m_fileLength;
            }
            set
            {
                m_fileLength = value;
            }
        }

        public string CreateDate
        {
            get
            {
                return m_createTime;
            }
            set
            {
                m_createTime = value;
            }

        }
        /// <summary>
        /// Recomputed on every read, so each binding access opens and decodes the file again.
        /// </summary>
        public ImageSource ImageSourceFile
        {
            get
            {
                try
                {
                    // A null or empty path yields an empty BitmapImage rather than null.
                    if (!String.IsNullOrEmpty(FilePath))
                    {
                        FileStream fs = File.OpenRead(FilePath);
                        Byte[] buffer = new Byte[fs.Length];
                        fs.Read(buffer, 0, (int)fs.Length);
                        fs.Flush();
                        // The bytes are copied into a MemoryStream, so the decoder reads from
                        // memory and the file handle can be closed before returning.
                        MemoryStream strm = new MemoryStream(buffer);
                        System.Windows.Media.Imaging.BitmapImage bitmap = new System.Windows.Media.Imaging.BitmapImage();
                        bitmap.BeginInit();
                        bitmap.StreamSource = strm;
                        bitmap.EndInit();
                        fs.Close();
                        return bitmap;
                    }
                    return new System.Windows.Media.Imaging.BitmapImage();
                }
                catch
                {
                    // Any failure, such as a missing file or undecodable data, yields null.
                    return null;
                }
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="fileName"></param>
        /// <param name="fileLength"></param>
        /// <param name="createTime"></param>
        public DeviceImageFileInfo(string filePath,string fileName, long fileLength, string createTime)
        {
            // Needs Application.Current with an ObjectDataProvider under StringLoaderKey. If that
            // resource is absent, the as-cast gives null and reading Data throws.
            stringLoader = (StringLoader)(System.Windows.Application.Current.Resources["StringLoaderKey"] as System.Windows.Data.ObjectDataProvider).Data as StringLoader; 
            m_filePath = filePath;
            m_fileName = fileName;
            m_fileSize = fileLength;
            // The long length is widened to double for both fields.
            m_fileLength = fileLength;
            m_createTime = createTime;
        }
    }
}
