/*
 * Sends each command-line notification over UDP to a listener on this machine, appends each
 * decoded arrival to the day's log file, then reads the file back and prints one line per record.
 * Sending and receiving alternate record by record, so each Receive takes the datagram just sent.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using CalroVex.XmlRpc.Notify;

namespace CalroVex.XmlRpc.Example
{
    /// <summary>
    /// Does a caller's part: sends notification records over UDP to itself, appends what arrives
    /// to the daily log file and lists that file.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: LOGFOLDER TYPE:NUMBER:MESSAGE [TYPE:NUMBER:MESSAGE ...]");
                return;
            }

            // Gives the day's file name, which the tests show in the form
            // Trios-MM-dd-yyyy-Debug.tlog.
            string fileName = Path.Combine(args[0], NotifyRecord.GetDailyFileName(NotifyRecord.TriosDailyFileName, NotifyRecord.PortNumber));
            Guid senderID = Guid.NewGuid();

            #region Send, receive and log
            using (UdpClient listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, NotifyRecord.PortNumber)))
            {
                for (int i = 1; i < args.Length; i++)
                {
                    // TYPE:NUMBER:MESSAGE, the message may hold colons of its own
                    string[] parts = args[i].Split(':', 3);
                    // Split with a limit of three keeps later colons in the message:
                    // Warning:12:a:b gives Warning, 12 and a:b. Fewer than three parts, or a
                    // number outside 0 to 65535, throws here.
                    NotifyRecord record = new NotifyRecord((byte)NotifyRecord.NotificationTypeFromString(parts[0]), ushort.Parse(parts[1]), parts[2], 0, senderID, Environment.MachineName, Environment.UserName);
                    record.SendData(IPAddress.Loopback);

                    IPEndPoint from = null;
                    // Receive blocks, with no timeout set, until a datagram reaches the listener.
                    NotifyData arrived = new NotifyData(listener.Receive(ref from));
                    arrived.SaveData(fileName);
                }
            }
            #endregion

            #region List the log file
            // FileMode.Open needs the file to exist, so a run with only the folder argument fails
            // if nothing was logged today.
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                while (stream.Position < stream.Length)
                {
                    NotifyData read = new NotifyData();
                    if (!read.ReadDataFromFileStream(stream))
                        break;

                    string typeName = ((NotifyRecord.NotificationType)read.notificationType).ToString();
                    Console.WriteLine("{0}  {1,-18} {2,-11} {3}  {4}  {5}  {6}", read.TimeSentString, typeName, NotifyRecord.NotifcationLevelFromString(typeName), read.notificationNumber, read.machineID, read.userID, read.message);
                }
            }
            #endregion
        }
    }
}
