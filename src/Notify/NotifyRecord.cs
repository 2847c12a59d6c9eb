using System;
using System.Diagnostics;
using CalroVex.PublicInterfaces.Utils.Enums;

namespace CalroVex.XmlRpc.Notify
{
    /// <summary>
    /// Details of a single notification message.
    /// 
    /// To create a notification and pass it through the system or send it to the UI as a notification one can raise a notification 
    /// event using the INotificationCallback.RaiseNotification method.  This triggers an OnNotification event in the instrument framework
    /// extension.  In the OnNotification event handler simply pass the event to the UITrioNotificationCallback class, this class will 
    /// encode the notification for XMLRPC and send it to the UI.
    /// 
    /// Another approach is to call UITrioNotificationCallback.RaiseNotification, this directly encodes the notification for XMLRPC and
    /// sends it to the UI, bypassing the engine callback.
    /// 
    /// The final approach is to create an instance of this class and send it directly to the UI or any clients listening on the
    /// given port.
    /// </summary>
    [CLSCompliant(false)]
    public class NotifyRecord : NotifyData
    {
        #region General Constants
        /// <summary>
        /// Values are ordered by rising priority and Unknown marks the upper bound; the byte stored
        /// in a record is this ordinal, so inserting or reordering members changes the meaning of
        /// stored records.
        /// </summary>
        public enum NotificationType
        {
            // Low Priority Stuff
            User = 0,
            Debug,
            Information,

            // Mid Priority Stuff
            Caution,
            Warning,
            Forbidden,
            Abort,

            // High Priority Stuff
            SystemError,
            EnvironmentalError,
            Error,

            // Ultra Priority Stuff
            Critical,
            Catastrophic,
            Apocalypse,

            // This is the bounds
            Unknown
        }

        public const string ExceptionMarker = "\n#Exception#\n";
        public const string LifelineFileExtension = ".tlog";
        /// <summary>
        /// Argument 0 (the port) is not used in this pattern; only month, day and year are filled
        /// in.
        /// </summary>
        public const string TriosDailyFileName = "Trios-{1:D2}-{2:D2}-{3:D4}-Debug.tlog";
        public const string TriosDailyFileNameXML = "Trios-{1:D2}-{2:D2}-{3:D4}.xml";
        /// <summary>
        /// Format arguments are port, month, day and year, matching the order GetDailyFileName
        /// passes them.
        /// </summary>
        public const string LifelineDailyFileName = "Lifeline{0:D4}-{1:D2}-{2:D2}-{3:D4}.tlog"; // Base Name- {Port; mm; dd; yyyy}
        public const int PortNumber = 1966;
        public const string KeepUpdatedString = "/liveupdates";
        #endregion



        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public NotifyRecord() { }

        /// <summary>
        /// Specifies the notification type and text for this notification
        /// </summary>
        /// <param name="notificationTypeIn"></param>
        /// <param name="notificationNumberIn"></param>
        /// <param name="messageIn"></param>
        /// <param name="messageIDIn"></param>
        /// <param name="senderIDIn"></param>
        /// <param name="machineIDIn"></param>
        /// <param name="userIDIn"></param>
        public NotifyRecord(byte notificationTypeIn, ushort notificationNumberIn, string messageIn, uint messageIDIn, System.Guid senderIDIn, string machineIDIn, string userIDIn)
        {
            // The host name is resolved to find a local address to stamp on the record.
            string hostName = System.Net.Dns.GetHostName();

            // Generic IPV4 for now, which a messier IPV6 in the future.
            System.Net.IPHostEntry ipHostEntry = System.Net.Dns.GetHostEntry(hostName);
            System.Net.IPAddress[] myAddresses = ipHostEntry.AddressList;

            // The last resolved address is used; with none, address 0 is stored.
            SetInternals(notificationTypeIn, notificationNumberIn, messageIn, messageIDIn, senderIDIn, System.DateTime.Now, (myAddresses.Length > 0 ? myAddresses[myAddresses.Length - 1] : new System.Net.IPAddress(0)), machineIDIn, userIDIn);
        }

        /// <summary>
        /// Specifies the notification type, text, original time, and IP address of the notifier
        /// </summary>
        /// <param name="notificationTypeIn"></param>
        /// <param name="notificationNumberIn"></param>
        /// <param name="messageIn"></param>
        /// <param name="messageIDIn"></param>
        /// <param name="senderIDIn"></param>
        /// <param name="timeIn"></param>
        /// <param name="ipAddressIn"></param>
        /// <param name="machineIDIn"></param>
        /// <param name="userIDIn"></param>
        public NotifyRecord(byte notificationTypeIn, ushort notificationNumberIn, string messageIn, uint messageIDIn, System.Guid senderIDIn, System.DateTime timeIn, System.Net.IPAddress ipAddressIn, string machineIDIn, string userIDIn)
        {
            SetInternals(notificationTypeIn, notificationNumberIn, messageIn, messageIDIn, senderIDIn, timeIn, ipAddressIn, machineIDIn, userIDIn);
        }

        /// <summary>
        /// Shared across all instances and incremented atomically, so records built on concurrent
        /// threads still get distinct counters.
        /// </summary>
        static ulong _instanceMessageCounter = 1;

        /// <summary>
        /// Initialize member variables
        /// </summary>
        /// <param name="notificationTypeIn"></param>
        /// <param name="notificationNumberIn"></param>
        /// <param name="messageIn"></param>
        /// <param name="messageIDIn"></param>
        /// <param name="senderIDIn"></param>
        /// <param name="timeIn"></param>
        /// <param name="ipAddressIn"></param>
        /// <param name="machineIDIn"></param>
        /// <param name="userIDIn"></param>
        protected void SetInternals(byte notificationTypeIn, ushort notificationNumberIn, string messageIn, uint messageIDIn, System.Guid senderIDIn, System.DateTime timeIn, System.Net.IPAddress ipAddressIn, string machineIDIn, string userIDIn)
        {
            notificationType = notificationTypeIn;
            notificationNumber = notificationNumberIn;
            message = messageIn;
            messageID = messageIDIn;
            senderID = senderIDIn;
            timeSent = timeIn.Ticks;

            machineID = machineIDIn;
            userID = userIDIn;

            // Convert the ip Address to a long integer
            byte[] b = ipAddressIn.GetAddressBytes();
            // Packs four address bytes with byte 0 lowest; an address with fewer than 4 bytes
            // throws here, and an IPv6 address keeps only its first 4 bytes.
            ipAddress = (uint)(b[3] << 24);
            ipAddress += (uint)(b[2] << 16);
            ipAddress += (uint)(b[1] << 8);
            ipAddress += b[0];

            // Each new record takes the next counter value, starting at 1.
            messageCounter = System.Threading.Interlocked.Increment(ref _instanceMessageCounter) - 1;
        }
        #endregion

        #region Static Methods
        public static string GetDailyFileName(string friendlyName, int portNumber)
        {
            System.DateTime theTime = System.DateTime.Now;
            // friendlyName is a composite format pattern such as the daily file names above.
            return String.Format(friendlyName, portNumber, theTime.Month, theTime.Day, theTime.Year);
        }

        /// <summary>
        /// Case-insensitive; null or empty gives Unknown, and an unrecognised name also gives
        /// Unknown after a debug assert.
        /// </summary>
        public static NotifyRecord.NotificationType NotificationTypeFromString(string stringName)
        {
            NotifyRecord.NotificationType returnValue = NotifyRecord.NotificationType.Unknown;

            if (!String.IsNullOrEmpty(stringName))
            {
                switch (stringName.ToLower())
                {
                    case "user":
                        returnValue = NotifyRecord.NotificationType.User;
                        break;
                    case "debug":
                        returnValue = NotifyRecord.NotificationType.Debug;
                        break;
                    case "information":
                        returnValue = NotifyRecord.NotificationType.Information;
                        break;
                    case "caution":
                        returnValue = NotifyRecord.NotificationType.Caution;
                        break;
                    case "warning":
                        returnValue = NotifyRecord.NotificationType.Warning;
                        break;
                    case "forbidden":
                        returnValue = NotifyRecord.NotificationType.Forbidden;
                        break;
                    case "abort":
                        returnValue = NotifyRecord.NotificationType.Abort;
                        break;
                    case "systemerror":
                        returnValue = NotifyRecord.NotificationType.SystemError;
                        break;
                    case "environmentalerror":
                        returnValue = NotifyRecord.NotificationType.EnvironmentalError;
                        break;
                    case "error":
                        returnValue = NotifyRecord.NotificationType.Error;
                        break;
                    case "critical":
                        returnValue = NotifyRecord.NotificationType.Critical;
                        break;
                    case "catastrophic":
                        returnValue = NotifyRecord.NotificationType.Catastrophic;
                        break;
                    case "apocalypse":
                        returnValue = NotifyRecord.NotificationType.Apocalypse;
                        break;
                    default:
                        Debug.Assert(false);
                        break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Collapses the detailed types into four levels. Null or empty gives User, while the name
        /// "user" maps to Warning.
        /// </summary>
        public static NotificationLevel NotifcationLevelFromString(string stringName)
        {
            NotificationLevel returnValue = NotificationLevel.User;

            if (!String.IsNullOrEmpty(stringName))
            {
                switch (stringName.ToLower())
                {
                    case "debug":
                        returnValue = NotificationLevel.Debug;
                        break;
                    case "information":
                        returnValue = NotificationLevel.Information;
                        break;
                    case "caution":
                    case "user":
                    case "warning":
                        returnValue = NotificationLevel.Warning;
                        break;
                    case "forbidden":
                    case "abort":
                    case "systemerror":
                    case "environmentalerror":
                    case "error":
                    case "critical":
                    case "catastrophic":
                    case "apocalypse":
                        returnValue = NotificationLevel.Error;
                        break;
                    default:
                        Debug.Assert(false);
                        break;
                }
            }

            return returnValue;
        }
        #endregion
        #region Notification Send Methods
        public bool SendData(System.Net.IPAddress toAddress)
        {
            return this.SendData(toAddress, NotifyRecord.PortNumber);
        }

        #endregion
    }
}
