/*
 * Holds a title and a reason as two plain settable strings, with no checks on the values assigned.
 */
namespace Exporter
{
    public class MessageFailedFile
    {
        /// <summary>
        /// Both fields start empty, so the getters return an empty string rather than null until a
        /// value is set.
        /// </summary>
        private string m_Title = "";
        private string m_Reason = "";

        public MessageFailedFile()
        {

        }

        public string Title
        {
            get
            {
                return (this.m_Title);
            }
            set
            {
                m_Title = value;
            }
        }

        public string Reason
        {
            get
            {
                return (this.m_Reason);
            }
            set
            {
                m_Reason = value;
            }
        }
    }
}
