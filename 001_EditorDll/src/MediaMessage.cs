/*
 * Carries division data and a media folder path between the caller and the editor window; the
 * division list starts empty and can be replaced as a whole.
 */
using System.Collections.Generic;


namespace EditorDll
{
    public class MediaMessage
    {
        // 分割信息列表。从调用处获取该信息，并设定到片段列中
        private List<DivisionMessage> m_DivisionList;

        private string m_MediaFileFolder = "";

        public MediaMessage()
		{
            m_DivisionList = new List<DivisionMessage>();
		}

        public string MediaFileFoldert
        {
            get { return m_MediaFileFolder; }
            set { m_MediaFileFolder = value; }
        }

        public List<DivisionMessage> DivisionList
        {
            get { return m_DivisionList; }
            set { m_DivisionList = value; }
        }
    }
}
