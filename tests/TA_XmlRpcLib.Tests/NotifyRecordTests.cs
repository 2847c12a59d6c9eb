/*
 * Exercises the notification record codec end to end. A record built through the Record helper is
 * serialized and decoded, sent as one UDP datagram, and appended to a log file and read back, and
 * each time AssertSameRecord compares every field. Hand-built older layouts from OldRecord check
 * that version 1 and 3 records still decode and that a bad checksum, length or version is refused.
 * Smaller tests pin the packed address, the per-record counter, the daily file names and the
 * name-to-type and name-to-level lookups.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CalroVex.PublicInterfaces.Utils.Enums;
using CalroVex.XmlRpc.Notify;
using Xunit;

namespace CalroVex.XmlRpc.Tests
{
    public class NotifyRecordTests
    {
        static readonly Guid Sender = Guid.NewGuid();
        /// <summary>
        /// A fixed time with milliseconds, so a decoder that dropped sub-second ticks would fail
        /// the timeSent comparisons.
        /// </summary>
        static readonly DateTime Time = new DateTime(2026, 12, 13, 9, 30, 15, 250);

        static NotifyRecord Record(string message, uint messageID, string machineID, string userID)
        {
            // Fixes the type as Warning and also fixes the number, sender, time and loopback
            // address, so each test varies only the strings and the message ID.
            return new NotifyRecord((byte)NotifyRecord.NotificationType.Warning, 4501, message, messageID, Sender, Time, IPAddress.Loopback, machineID, userID);
        }

        static void AssertSameRecord(NotifyData expected, NotifyData actual)
        {
            Assert.Equal(expected.notificationType, actual.notificationType);
            Assert.Equal(expected.notificationNumber, actual.notificationNumber);
            Assert.Equal(expected.senderID, actual.senderID);
            Assert.Equal(expected.ipAddress, actual.ipAddress);
            Assert.Equal(expected.messageCounter, actual.messageCounter);
            Assert.Equal(expected.timeSent, actual.timeSent);
            Assert.Equal(expected.machineID, actual.machineID);
            Assert.Equal(expected.userID, actual.userID);
            Assert.Equal(expected.messageID, actual.messageID);
            // Null and empty messages compare equal, so a decoder may return either for an empty
            // text.
            Assert.Equal(expected.message ?? "", actual.message ?? "");
        }

        /// <summary>
        /// The rows cover empty messages with and without a message ID, empty machine and user IDs,
        /// and non-ASCII text in all three strings.
        /// </summary>
        [Theory]
        [InlineData("Oven temperature high", 0u, "LAB-PC1", "operator")]
        [InlineData("", 42u, "LAB-PC1", "operator")]
        [InlineData("", 77u, "", "")]
        [InlineData("Door open", 0u, "LAB-PC1", "")]
        [InlineData("", 0u, "LAB-PC1", "operator")]
        [InlineData("オーブンの温度が高すぎます", 0u, "実験室一号機", "操作員")]
        [InlineData("", 42u, "実験室一号機", "操作員")]
        public void EncodedRecordDecodesFieldForField(string message, uint messageID, string machineID, string userID)
        {
            NotifyRecord record = Record(message, messageID, machineID, userID);

            NotifyData decoded = new NotifyData(record.SerializeDataToByteArray(false));

            Assert.True(decoded.validData);
            AssertSameRecord(record, decoded);
        }

        [Fact]
        public void RecordSentAsOneUdpDatagramArrives()
        {
            using UdpClient listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            // Receive throws a SocketException after five seconds instead of hanging the run if
            // the datagram is lost.
            listener.Client.ReceiveTimeout = 5000;
            // Binding to port 0 lets the system pick a free port; the real number is read back
            // here and passed to SendData.
            int port = ((IPEndPoint)listener.Client.LocalEndPoint).Port;
            NotifyRecord record = Record("Connection lost", 0, "LAB-PC1", "operator");

            Assert.True(record.SendData(IPAddress.Loopback, port));
            IPEndPoint from = null;
            // One Receive returns one whole datagram, so the record has to arrive complete in a
            // single send.
            NotifyData arrived = new NotifyData(listener.Receive(ref from));

            Assert.True(arrived.validData);
            AssertSameRecord(record, arrived);
        }

        [Fact]
        public void RecordsAppendedToLogFileReadBackInOrder()
        {
            // A fresh GUID name keeps runs from appending to each other's files.
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + NotifyRecord.LifelineFileExtension);
            NotifyRecord first = Record("Oven temperature high", 0, "LAB-PC1", "operator");
            // Distinct offsets, one of them negative, are checked separately because
            // AssertSameRecord does not compare timeOffset.
            first.timeOffset = 123456;
            NotifyRecord second = Record("", 42, "", "");
            second.timeOffset = -789;
            try
            {
                Assert.True(first.SaveData(fileName));
                Assert.True(second.SaveData(fileName));

                using FileStream stream = File.OpenRead(fileName);
                foreach (NotifyRecord expected in new[] { first, second })
                {
                    NotifyData read = new NotifyData();
                    Assert.True(read.ReadDataFromFileStream(stream));
                    AssertSameRecord(expected, read);
                    Assert.Equal(expected.timeOffset, read.timeOffset);
                }
                // Position at Length shows the two reads consumed exactly what was written, with
                // nothing left over.
                Assert.Equal(stream.Length, stream.Position);
            }
            finally
            {
                File.Delete(fileName);
            }
        }

        [Fact]
        public void SetInternalsPacksAddressAndCountsRecords()
        {
            NotifyRecord first = new NotifyRecord(0, 1, "a", 0, Sender, Time, IPAddress.Parse("192.168.1.20"), "m", "u");
            NotifyRecord second = Record("b", 0, "m", "u");

            // The expected value is the address bytes 192, 168, 1 and 20 in little-endian order:
            // C0 is the low byte and 14 the high one.
            Assert.Equal(0x1401A8C0L, first.ipAddress);
            // Records built one after another get consecutive message counters.
            Assert.Equal(first.messageCounter + 1, second.messageCounter);
        }

        [Fact]
        public void DailyFileNamesCarryPortAndDate()
        {
            DateTime now = DateTime.Now;

            // Both names use NotifyRecord.PortNumber and the current month, day and four-digit
            // year, in that order.
            Assert.Equal($"Trios-{now:MM}-{now:dd}-{now:yyyy}-Debug.tlog", NotifyRecord.GetDailyFileName(NotifyRecord.TriosDailyFileName, NotifyRecord.PortNumber));
            Assert.Equal($"Lifeline1966-{now:MM}-{now:dd}-{now:yyyy}.tlog", NotifyRecord.GetDailyFileName(NotifyRecord.LifelineDailyFileName, NotifyRecord.PortNumber));
        }

        [Fact]
        public void TypeAndLevelComeFromNames()
        {
            // Type names match regardless of case, and empty or unrecognised text gives Unknown.
            Assert.Equal(NotifyRecord.NotificationType.EnvironmentalError, NotifyRecord.NotificationTypeFromString("EnvironmentalERROR"));
            Assert.Equal(NotifyRecord.NotificationType.Unknown, NotifyRecord.NotificationTypeFromString(""));
            Assert.Equal(NotifyRecord.NotificationType.Unknown, NotifyRecord.NotificationTypeFromString("nonsense"));

            // The level lookup also ignores case: Abort collapses to Error, user to Warning, and
            // null to User.
            Assert.Equal(NotificationLevel.Error, NotifyRecord.NotifcationLevelFromString("Abort"));
            Assert.Equal(NotificationLevel.Information, NotifyRecord.NotifcationLevelFromString("INFORMATION"));
            Assert.Equal(NotificationLevel.Warning, NotifyRecord.NotifcationLevelFromString("user"));
            Assert.Equal(NotificationLevel.User, NotifyRecord.NotifcationLevelFromString(null));
        }

        /// <summary>
        /// An old record in the layout of the version 1 or version 3 reader: header, (version 3)
        /// ID character counts and UTF-16 IDs, message character count and UTF-16 text, checksum.
        /// </summary>
        static byte[] OldRecord(byte version, string machineID, string userID, string message)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(version);
            // Placeholder for the total record length, filled in below once the size is known.
            writer.Write(0UL);
            writer.Write((byte)3);
            writer.Write((ushort)4502);
            writer.Write(Sender.ToByteArray());
            writer.Write(0x0100007FL);
            writer.Write(7UL);
            writer.Write(Time.Ticks);
            if (version == 3)
            {
                writer.Write((uint)machineID.Length);
                writer.Write((uint)userID.Length);
                writer.Write(Encoding.Unicode.GetBytes(machineID + userID));
            }
            writer.Write((uint)message.Length);
            writer.Write(Encoding.Unicode.GetBytes(message));
            // Placeholder for the checksum, which occupies the final four bytes.
            writer.Write(0u);

            byte[] data = stream.ToArray();
            // The length goes in at offset 1 before the checksum is summed, because the checksum
            // covers those bytes.
            BitConverter.TryWriteBytes(data.AsSpan(1), (ulong)data.Length);
            uint checksum = 0;
            // Sums every byte before the checksum plus its index, wrapping in uint: a byte of 5 at
            // index 2 adds 7.
            for (int i = 0; i < data.Length - 4; i++)
                checksum += (uint)(data[i] + i);
            BitConverter.TryWriteBytes(data.AsSpan(data.Length - 4), checksum);
            return data;
        }

        [Fact]
        public void OlderVersionsDecodeAndBrokenRecordsAreRefused()
        {
            // Version 1 has no ID fields, so only the common fields and the message are checked.
            NotifyData versionOne = new NotifyData(OldRecord(1, "", "", "Door open"));
            Assert.True(versionOne.validData);
            Assert.Equal((byte)NotifyRecord.NotificationType.Warning, versionOne.notificationType);
            Assert.Equal("Door open", versionOne.message);
            Assert.Equal(Time.Ticks, versionOne.timeSent);

            NotifyData versionThree = new NotifyData(OldRecord(3, "LAB-PC1", "operator", "Door open"));
            Assert.True(versionThree.validData);
            Assert.Equal((byte)NotifyRecord.NotificationType.Warning, versionThree.notificationType);
            Assert.Equal(4502, versionThree.notificationNumber);
            Assert.Equal(Sender, versionThree.senderID);
            Assert.Equal(7UL, versionThree.messageCounter);
            Assert.Equal("LAB-PC1", versionThree.machineID);
            Assert.Equal("operator", versionThree.userID);
            Assert.Equal("Door open", versionThree.message);

            foreach (byte version in new byte[] { 1, 3 })
            {
                byte[] wrongChecksum = OldRecord(version, "LAB-PC1", "operator", "Door open");
                // Flipping the checksum's top byte makes the stored and computed sums differ.
                wrongChecksum[wrongChecksum.Length - 1] ^= 0xFF;
                Assert.False(new NotifyData(wrongChecksum).validData);

                byte[] wrongCount = OldRecord(version, "LAB-PC1", "operator", "Door open");
                // One extra zero byte makes the array longer than the length stored at offset 1.
                Array.Resize(ref wrongCount, wrongCount.Length + 1);
                Assert.False(new NotifyData(wrongCount).validData);
            }

            byte[] unknownVersion = OldRecord(3, "LAB-PC1", "operator", "Door open");
            // Only versions 1 and 3 are built here, and the decoder is expected to refuse 9.
            unknownVersion[0] = 9;
            Assert.False(new NotifyData(unknownVersion).validData);
        }
    }
}
