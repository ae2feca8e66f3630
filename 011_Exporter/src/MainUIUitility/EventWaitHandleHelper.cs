/*
 * Holds the named, manual-reset event handles that the UI shares. They are created together the
 * first time the class is used and handed out through static getters. Because each handle is
 * named, any code that opens the same name gets the same kernel event, and if an event with that
 * name already exists, the initial state given here is not applied. A manual-reset event keeps its
 * state until Set or Reset is called, releasing every waiter at once.
 */
using System.Threading;


namespace Exporter.MainUIUitility
{
    class EventWaitHandleHelper
    {
        private static EventWaitHandle showSubWindowWaitHandle = new EventWaitHandle(true, EventResetMode.ManualReset, SHOWSUBWINDOWSIGNAL);

        private static EventWaitHandle outPuttingWaitingWaitHandle = new EventWaitHandle(true, EventResetMode.ManualReset, OUTPUTTINGIGNAL);

        private static EventWaitHandle getMediaStatusHandle = new EventWaitHandle(true, EventResetMode.ManualReset, GETMEDIASTATUSHANDLE);

        private static EventWaitHandle eventWaitHandle = new EventWaitHandle(true, EventResetMode.ManualReset, EVENTSIGNAL);

        /// <summary>
        /// Only the close event starts unsignalled, so waiting on it blocks until something calls
        /// Set; all the others start signalled and let waiters pass at once.
        /// </summary>
        private static EventWaitHandle closeeventWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset, CLOSEEVENTSIGNAL);

        private static EventWaitHandle getDriverEventWaitHandle = new EventWaitHandle(true, EventResetMode.ManualReset, GETDRIVEREVENTWAITHANDLE);

        private static EventWaitHandle initializeAuthoringServerCompletedHandle = new EventWaitHandle(true, EventResetMode.ManualReset, INITIALIZEAUTHORINGSERVERCOMPLETEDHANDLE);

        private static EventWaitHandle getVideoInfoEventWaitHandle = new EventWaitHandle(true, EventResetMode.ManualReset, GETVIDEOINFOEVENTWAITHANDLE);

        /// <summary>
        /// The field initializers above can use these names even though they are declared later,
        /// because const values are fixed at compile time.
        /// </summary>
        private const string SHOWSUBWINDOWSIGNAL = "showsubwindowsignal";

        private const string OUTPUTTINGIGNAL = "outputtingignal";

        private const string EVENTSIGNAL = "eventsignal";

        private const string CLOSEEVENTSIGNAL = "closeeventsignal";

        private const string GETMEDIASTATUSHANDLE = "getmediastatushandle";

        private const string GETDRIVEREVENTWAITHANDLE = "getdrivereventwaithandle";

        private const string INITIALIZEAUTHORINGSERVERCOMPLETEDHANDLE = "initializeauthoringservercompletedhandle";

        /// <summary>
        /// Kernel event names are case-sensitive, so any other code opening this event must match
        /// its capital V exactly.
        /// </summary>
        private const string GETVIDEOINFOEVENTWAITHANDLE = "getVideoInfoeventwaithandle";


        /// <summary>
        /// Everything is static, so an instance carries no state.
        /// </summary>
        public EventWaitHandleHelper()
        {
        }

        /// <summary>
        /// EventWaitHandle that checks whether exists window of download information.
        /// </summary>
        public static EventWaitHandle GetShowSubWindowWaitHandle
        {

            get
            {

                return showSubWindowWaitHandle;

            }

        }

        /// <summary>
        /// EventWaitHandle that check whether a convert process is running.
        /// </summary>
        public static EventWaitHandle GetOutPuttingWaitingWaitHandle
        {
            get
            {
                return outPuttingWaitingWaitHandle;
            }


        }

        public static EventWaitHandle GetEventSignal
        {

            get
            {

                return eventWaitHandle;

            }

        }

        public static EventWaitHandle GetMediaStatusHandle
        {
            get
            {
                return getMediaStatusHandle;
            }

        }

        public static EventWaitHandle GetCloseEventWaitHandle
        {
            get
            {
                return closeeventWaitHandle;
            }
        }

        public static EventWaitHandle GetDriverEventWaitHandle
        {
            get
            {
                return getDriverEventWaitHandle;
            }

        }

        public static EventWaitHandle GetInitializeAuthoringServerCompletedHandle
        {
            get
            {
                return initializeAuthoringServerCompletedHandle;
            }

        }

        public static EventWaitHandle GetGetVideoInfoEventWaitHandle
        {
            get
            {
                return getVideoInfoEventWaitHandle;
            }

        }

    }
}
