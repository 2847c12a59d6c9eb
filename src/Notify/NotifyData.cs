using System;
using System.Net;
using System.Net.Sockets;

namespace CalroVex.XmlRpc.Notify
{
    /// <summary>
    /// Base Notification Data Class
    /// </summary>
    [CLSCompliant(false)]
    public class NotifyData
    {
        // Current version of the serialized record
        private const byte Version = 5;

        #region General Information
        // The amount of data contained within this record (also determines the data structure version)
        public ulong byteCount;
        // Notification type identifier
        public byte notificationType;
        // Notification number identifies origins of warning messages
        public ushort notificationNumber;
        // Send identity
        public Guid senderID;
        // ip Address
        public long ipAddress;
        // Message counter in this session
        public ulong messageCounter;
        // Unique Machine ID
        public string machineID;
        // userID
        public string userID;
        // Computed checksum
        public uint checksum;
        // Message ID (IfMessageIDisPresent)
        public uint messageID;
        // Time difference
        public long timeOffset;
        // Data was read successfully
        public bool validData;
        #endregion

        #region Time
        /// <summary>
        /// Time the data was sent
        /// </summary>
        public long timeSent { get; set; }

        /// <summary>
        /// String representation of timeSent
        /// </summary>
        public string TimeSentString => new DateTime(timeSent).ToString("yy-MM-dd") + " " + new DateTime(timeSent).ToString("HH:mm:ss.fff");
        #endregion

        #region Textual Information
        // Message in UTF16
        public string message { get; set; }
        #endregion

        #region Constructors
        // Default/Empty Constructor
        public NotifyData()
        {
            byteCount = 0;
            notificationType = 0;
            notificationNumber = 0;
            senderID = Guid.Empty;
            ipAddress = 0;
            messageCounter = 0;
            timeSent = 0;
            checksum = 0;
            machineID = "";
            userID = "";
            messageID = 0;
            message = "";
            timeOffset = 0;
            validData = false;
        }

        // Constructor from a Memory Stream
        public NotifyData(byte[] data)
        {
            // Only a record that parses and passes its checksum is marked valid and gets a time
            // offset; otherwise fields keep whatever the readers assigned before failing, and
            // validData stays false.
            if (DeserializeFromByteArray(data, false))
            {
                validData = true;
                // Offset is local UTC ticks minus the sender's tick stamp, so it mixes clock skew
                // with transit delay.
                timeOffset = DateTime.UtcNow.Ticks - timeSent;
            }
        }
        #endregion

        #region ByteCounts
        /// <summary>
        /// Fixed size of a version 1 record with no optional data: 1+8+1+2+16+8+8+8+4 = 56 bytes.
        /// </summary>
        private static ulong ByteCountRequiredMembersVersionOne()
        {
            ulong returnValue = 0;

            // version member
            returnValue += sizeof(byte);

            // byteCount member
            returnValue += sizeof(UInt64);

            // notificationType member
            returnValue += sizeof(byte);

            // notificationNumber member
            returnValue += sizeof(UInt16);

            // senderID member (two long longs)
            returnValue += sizeof(ulong) * 2;

            // ipAddress
            returnValue += sizeof(long);

            // messageCount
            returnValue += sizeof(ulong);

            // timeSent
            returnValue += sizeof(long);

            // Checksum
            returnValue += sizeof(uint);

            return returnValue;
        }
        /// <summary>
        /// Version 2 adds one 4-byte length field to the version 1 layout: 60 bytes.
        /// </summary>
        private static ulong ByteCountRequiredMembersVersionTwo()
        {
            ulong returnValue = 0;

            // version member
            returnValue += sizeof(byte);

            // byteCount member
            returnValue += sizeof(UInt64);

            // notificationType member
            returnValue += sizeof(byte);

            // notificationNumber member
            returnValue += sizeof(UInt16);

            // senderID member (two long longs)
            returnValue += sizeof(ulong) * 2;

            // ipAddress
            returnValue += sizeof(long);

            // messageCount
            returnValue += sizeof(ulong);

            // timeSent
            returnValue += sizeof(long);
            returnValue += sizeof(uint);

            // Checksum
            returnValue += sizeof(uint);

            return returnValue;
        }
       /// <summary>
       /// Bytes before the first optional length field: 1+8+1+2+16+8+8+8 = 52, which is the offset
       /// StreamDataIsValid seeks to.
       /// </summary>
       private static ulong ByteCountHeader()
        {
            ulong returnValue = 0;

            // version member
            returnValue += sizeof(byte);

            // byteCount member
            returnValue += sizeof(UInt64);

            // notificationType member
            returnValue += sizeof(byte);

            // notificationNumber member
            returnValue += sizeof(UInt16);

            // senderID member (two long longs)
            returnValue += sizeof(ulong) * 2;

            // ipAddress
            returnValue += sizeof(long);

            // messageCount
            returnValue += sizeof(ulong);

            // timeSent
            returnValue += sizeof(long);

            return returnValue;
        }
        /// <summary>
        /// Header plus two 4-byte fields plus the checksum: 52+4+4+4 = 64 bytes.
        /// </summary>
        private static ulong ByteCountRequiredMembers()
        {
            ulong returnValue = ByteCountHeader();

            // These two slots are read as the machine and user ID character counts by the version
            // 3 and 4 readers.
            returnValue+= sizeof(uint);
            returnValue+= sizeof(uint);

            // Checksum
            returnValue += sizeof(uint);

            return returnValue;
        }

        /// <summary>
        /// Bytes counted for a string: two per character, or its UTF-8 length where that is
        /// larger, so the UTF-8 string the writer puts down always fits.
        /// </summary>
        private static ulong ByteCountString(string text)
        {
            return (ulong)Math.Max(text.Length * 2, System.Text.Encoding.UTF8.GetByteCount(text));
        }

        /// <summary>
        /// Counts two bytes per character for each string (more where its UTF-8 form is longer),
        /// plus 4 bytes for either the message ID or the message text slot. For a 3-char machine
        /// ID, no user ID and message "ab": 6+4+4 = 14.
        /// </summary>
        private ulong ByteCountOptionalMembers()
        {
            ulong returnValue = 0;

            // machineID
            if (!String.IsNullOrEmpty(machineID))
                returnValue += ByteCountString(machineID);

            // userID
            if (!(String.IsNullOrEmpty(userID)))
                returnValue += ByteCountString(userID);

            // A nonzero message ID takes precedence over text; the text is then not counted.
            if(messageID!=0)
                returnValue += sizeof(uint);
            else if (!(String.IsNullOrEmpty(message)))
            {
                returnValue += sizeof(uint);
                returnValue += ByteCountString(message);
            }
            else
                returnValue += sizeof(uint);

            return returnValue;
        }
        #endregion
        #region Serialize Deserialize

        // Simple CheckSum
        private uint ComputeChecksum(byte[] flatData, ulong bytes)
        {
            // Additive checksum that wraps modulo 2^32: each byte is added to its own index, so
            // for bytes {1,2} the sum is (1+0)+(2+1) = 4.
            uint returnValue = 0;
            for (ulong i = 0; i < bytes; i++)
                returnValue += (uint)(flatData[i] + i);
            return returnValue;
        }

        // Read a run of UTF-16 characters, bounded by the bytes left in the stream
        private static string ReadUtf16Chars(System.IO.BinaryReader reader, uint count)
        {
            // Checks the whole run fits before allocating, so an oversized count read from the
            // stream fails with EndOfStreamException instead of reading past the end.
            long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
            if ((long)count * 2 > remaining)
                throw new System.IO.EndOfStreamException();
            System.Text.StringBuilder builder = new System.Text.StringBuilder((int)count);
            for (uint i = 0; i < count; i++)
                builder.Append((char)reader.ReadUInt16());
            return builder.ToString();
        }



        private bool ReadVersionOneData(System.IO.BinaryReader reader, byte[] data, bool fromFile)
        {
            bool returnValue = false;

            byteCount = reader.ReadUInt64();
            // The declared byte count must equal the buffer length; a mismatch fails the read
            // without parsing any further fields.
            System.Diagnostics.Debug.Assert((long)byteCount == data.Length);
            if ((long)byteCount == data.Length)
            {
                // Notification Type
                notificationType = reader.ReadByte();

                // Notification number
                notificationNumber = reader.ReadUInt16();

                // Sender ID
                byte[] guidBytes = reader.ReadBytes(16);
                senderID = new Guid(guidBytes);

                // ip of sender
                ipAddress = reader.ReadInt64();

                // Message number
                messageCounter = reader.ReadUInt64();

                // Time it was sent
                timeSent = reader.ReadInt64();

                // For records read from a file, the 8-byte time offset that follows the message
                // counts as part of the required size.
                ulong tempCount = ByteCountRequiredMembersVersionOne();
                if(fromFile)
                    tempCount += sizeof(UInt64);
                if (byteCount > tempCount)
                {
                    // Exactly 4 extra bytes means the optional part is a message ID; anything
                    // larger is a character count followed by the UTF-16 text.
                    if (byteCount - tempCount == 4)
                        messageID = reader.ReadUInt32();
                    else
                    {
                        // Number of Unicode Characters
                        uint uniCharacters = reader.ReadUInt32();

                        // Construct the UTF-16 message
                        message = ReadUtf16Chars(reader, uniCharacters);
                    }
                }
                if(fromFile)
                    timeOffset = reader.ReadInt64();
                // Get the computed checksum
                checksum = reader.ReadUInt32();

                // Compute the Checksum and compare
                uint computedChecksum = ComputeChecksum(data, (ulong)data.Length - 4);
                System.Diagnostics.Debug.Assert(checksum == computedChecksum);
                if (checksum == computedChecksum)
                    returnValue = true;
            }

            return returnValue;
        }
        private bool ReadVersionTwoData(System.IO.BinaryReader reader, byte[] data, bool fromFile)
        {
            bool returnValue = false;

            byteCount = reader.ReadUInt64();
            System.Diagnostics.Debug.Assert((long)byteCount == data.Length);
            if ((long)byteCount == data.Length)
            {
                // Notification Type
                notificationType = reader.ReadByte();

                // Notification number
                notificationNumber = reader.ReadUInt16();

                // Sender ID
                byte[] guidBytes = reader.ReadBytes(16);
                senderID = new Guid(guidBytes);

                // ip of sender
                ipAddress = reader.ReadInt64();

                // Message number
                messageCounter = reader.ReadUInt64();

                // Time it was sent
                timeSent = reader.ReadInt64();

                // Unique Machine id
                uint machineIDSize = reader.ReadUInt32();
                // Unlike version 1, the machine ID length field is read before the optional-data
                // check, so it is consumed even when no optional data follows.
                ulong tempCount = ByteCountRequiredMembersVersionTwo();
                if(fromFile)
                    tempCount += sizeof(UInt64);
 
                if (byteCount > tempCount)
                {
                    machineID = ReadUtf16Chars(reader, machineIDSize);

                    // The 4 bytes tested here mean the message ID slot, so the machine ID length
                    // is not counted in this size comparison.
                    if (byteCount - tempCount == 4)
                        messageID = reader.ReadUInt32();
                    else
                    {
                        // Message
                        // Number of Unicode Characters
                        uint uniCharacters = reader.ReadUInt32();

                        // Construct the UTF-16 message
                        message = ReadUtf16Chars(reader, uniCharacters);
                    }
                }

                if (fromFile)
                    timeOffset = reader.ReadInt64();
                // Get the computed checksum
                checksum = reader.ReadUInt32();

                // Compute the Checksum and compare
                uint computedChecksum = ComputeChecksum(data, (ulong)data.Length - 4);
                System.Diagnostics.Debug.Assert(checksum == computedChecksum);
                if (checksum == computedChecksum)
                    returnValue = true;
            }

            return returnValue;
        }

        private bool StreamDataIsValid(System.IO.BinaryReader reader, bool fromFile)
        {
            // A record must be strictly longer than the 64 required bytes before any field is
            // trusted.
            bool validRecord = reader.BaseStream.Length > (long)ByteCountRequiredMembers();
            // Read through to figure out what is there
            if (validRecord)
            {
                ulong byteCountLocal = reader.ReadUInt64();
                validRecord = reader.BaseStream.Length == (long)byteCountLocal;
                if (validRecord)
                {
                    // Get the start of the optional data
                    reader.BaseStream.Position = (int)ByteCountHeader();

                    uint machineIDSizeLocal = reader.ReadUInt32();
                    uint userIDSizeLocal = reader.ReadUInt32();
                    ulong testSize = ByteCountRequiredMembers();
                    if (fromFile)
                        testSize += sizeof(UInt64);
                    if (byteCountLocal > testSize)
                    {
                        // Lengths are widened to long before doubling so a large uint count cannot
                        // overflow.
                        long recordLength = (long)machineIDSizeLocal * 2 + (long)userIDSizeLocal * 2;
                        validRecord = reader.BaseStream.Length >= (reader.BaseStream.Position + recordLength + sizeof(uint));
                        if (validRecord)
                        {
                            reader.BaseStream.Position += recordLength;

                            long messageSizeLocal = sizeof(uint);

                            // When the optional part is not just a 4-byte message ID, the next
                            // field is the message character count.
                            if (byteCountLocal - testSize != 4)
                                messageSizeLocal = (long)reader.ReadUInt32() * 2;

                            uint tailBytes = sizeof(uint);
                            if (fromFile)
                                tailBytes += sizeof(UInt64);

                            // The record is accepted only when the remaining bytes exactly match
                            // the message plus the checksum (and the file time offset).
                            validRecord = reader.BaseStream.Length == reader.BaseStream.Position + messageSizeLocal + tailBytes;
                        }
                    }
                }
            }
            System.Diagnostics.Debug.Assert(validRecord, "Invalid Notify Record found");
            return validRecord;
        }

        private bool ReadVersionThreeData(System.IO.BinaryReader reader, byte[] data, bool fromFile)
        {
            bool returnValue = false;

            if (StreamDataIsValid(reader, fromFile))
            {
                // StreamDataIsValid moved the position, so parsing restarts just after the version
                // byte.
                reader.BaseStream.Seek(sizeof(byte), System.IO.SeekOrigin.Begin);

                byteCount = reader.ReadUInt64();
                System.Diagnostics.Debug.Assert((long)byteCount == data.Length);
                if ((long)byteCount == data.Length)
                {
                    // Notification Type
                    notificationType = reader.ReadByte();

                    // Notification number
                    notificationNumber = reader.ReadUInt16();

                    // Sender ID
                    byte[] guidBytes = reader.ReadBytes(16);
                    senderID = new Guid(guidBytes);

                    // ip of sender
                    ipAddress = reader.ReadInt64();

                    // Message number
                    messageCounter = reader.ReadUInt64();

                    // Time it was sent
                    timeSent = reader.ReadInt64();

                    // Unique Machine id
                    uint machineIDSize = reader.ReadUInt32();
                    uint userIDSize = reader.ReadUInt32();
                    ulong tempCount = ByteCountRequiredMembers();

                    if (fromFile)
                        tempCount += sizeof(UInt64);

                    if (byteCount > tempCount)
                    {
                        machineID = ReadUtf16Chars(reader, machineIDSize);
                        userID = ReadUtf16Chars(reader, userIDSize);

                        if (byteCount - tempCount == 4)
                            messageID = reader.ReadUInt32();
                        else
                        {
                            // Number of Unicode Characters
                            uint uniCharacters = reader.ReadUInt32();

                            // Construct the UTF-16 message
                            message = ReadUtf16Chars(reader, uniCharacters);
                        }
                    }

                    if (fromFile)
                        timeOffset = reader.ReadInt64();
                    // Get the computed checksum
                    checksum = reader.ReadUInt32();

                    // Compute the Checksum and compare
                    uint computedChecksum = ComputeChecksum(data, (ulong)data.Length - 4);
                    System.Diagnostics.Debug.Assert(checksum == computedChecksum);
                    if (checksum == computedChecksum)
                        returnValue = true;
                }
            }

            return returnValue;
        }

        private bool ReadVersionFourData(System.IO.BinaryReader reader, byte[] data, bool fromFile)
        {
            bool returnValue = false;
            if (StreamDataIsValid(reader, fromFile))
            {
                reader.BaseStream.Seek(sizeof(byte), System.IO.SeekOrigin.Begin);

                byteCount = reader.ReadUInt64();
                System.Diagnostics.Debug.Assert((long)byteCount == data.Length);
                if ((long)byteCount == data.Length)
                {
                    // Notification Type
                    notificationType = reader.ReadByte();

                    // Notification number
                    notificationNumber = reader.ReadUInt16();

                    // Sender ID
                    byte[] guidBytes = reader.ReadBytes(16);
                    senderID = new Guid(guidBytes);

                    // ip of sender
                    ipAddress = reader.ReadInt64();

                    // Message number
                    messageCounter = reader.ReadUInt64();

                    // Time it was sent
                    timeSent = reader.ReadInt64();

                    // Unique Machine id
                    uint machineIDSize = reader.ReadUInt32();
                    uint userIDSize = reader.ReadUInt32();
                    ulong tempCount = ByteCountRequiredMembers();
                    if (fromFile)
                        tempCount += sizeof(UInt64);

                    if (byteCount > tempCount)
                    {
                        machineID = ReadUtf16Chars(reader, machineIDSize);
                        userID = ReadUtf16Chars(reader, userIDSize);

                        if (byteCount - tempCount == 4)
                            messageID = reader.ReadUInt32();
                        else
                        {
                            // Number of Unicode Characters
                            uint uniCharacters = reader.ReadUInt32();

                            // Construct the UTF-16 message
                            message = ReadUtf16Chars(reader, uniCharacters);
                        }
                    }

                    if (fromFile)
                        timeOffset = reader.ReadInt64();
                    // Get the computed checksum
                    checksum = reader.ReadUInt32();

                    // Compute the Checksum and compare
                    uint computedChecksum = ComputeChecksum(data, (ulong)data.Length - 4);
                    System.Diagnostics.Debug.Assert(checksum == computedChecksum);
                    if (checksum == computedChecksum)
                        returnValue = true;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Version 5 strings use BinaryWriter's length-prefixed UTF-8 encoding, not the raw UTF-16
        /// runs of earlier versions.
        /// </summary>
        private bool ReadCurrentVersionData(System.IO.BinaryReader reader, byte[] data, bool fromFile)
        {
            bool returnValue = false;
            try
            {

                reader.BaseStream.Seek(sizeof(byte), System.IO.SeekOrigin.Begin);

                byteCount = reader.ReadUInt64();
                System.Diagnostics.Debug.Assert((long)byteCount == data.Length);
                if ((long)byteCount == data.Length)
                {
                    // Notification Type
                    notificationType = reader.ReadByte();

                    // Notification number
                    notificationNumber = reader.ReadUInt16();

                    // Sender ID
                    byte[] guidBytes = reader.ReadBytes(16);
                    senderID = new Guid(guidBytes);

                    // ip of sender
                    ipAddress = reader.ReadInt64();

                    // Message number
                    messageCounter = reader.ReadUInt64();

                    // Time it was sent
                    timeSent = reader.ReadInt64();

                    ulong tempCount = ByteCountRequiredMembers();

                    if (fromFile)
                        tempCount += sizeof(UInt64);

                    if (byteCount > tempCount)
                    {
                        // Both ID strings are always written, an empty ID as an empty string.
                        machineID = reader.ReadString();
                        userID = reader.ReadString();

                        // The optional count holds the IDs' counted bytes beside the 4 bytes of a
                        // message ID.
                        if (byteCount - tempCount - ByteCountString(machineID) - ByteCountString(userID) == 4)
                            messageID = reader.ReadUInt32();
                        else
                        {
                            message = reader.ReadString();
                        }
                    }

                    if (fromFile)
                        timeOffset = reader.ReadInt64();
                    // Get the computed checksum
                    checksum = reader.ReadUInt32();

                    // The writer sums the record while this checksum slot is still zero, so the slot
                    // is cleared again before the sum is compared.
                    byte[] summedData = (byte[])data.Clone();
                    Array.Clear(summedData, (int)reader.BaseStream.Position - sizeof(uint), sizeof(uint));
                    uint computedChecksum = ComputeChecksum(summedData, (ulong)data.Length - 4);
                    System.Diagnostics.Debug.Assert(checksum == computedChecksum);
                    if (checksum == computedChecksum)
                        returnValue = true;
                }
            }
            catch (Exception ex)
            {
                // Any read failure is swallowed here and the method returns false.
                System.Diagnostics.Debug.WriteLine("Exception when reading a message: " + ex.InnerException);
            }
            return returnValue;
        }

        // Load the class from a memory stream
        public bool DeserializeFromByteArray(byte[] data, bool fromFile)
        {
            bool returnValue = false;

            // The first byte picks the layout; an unknown version, or data that ends before its
            // fields do, leaves the result false.
            System.IO.MemoryStream dataStream = new System.IO.MemoryStream(data);
            System.IO.BinaryReader reader = new System.IO.BinaryReader(dataStream);
            byte reportVersion = 0;
            try
            {
                reportVersion = reader.ReadByte();
                if (reportVersion == 1)
                    returnValue = ReadVersionOneData(reader, data, fromFile);
                else if (reportVersion == 2)
                    returnValue = ReadVersionTwoData(reader, data, fromFile);
                else if (reportVersion == 3)
                    returnValue = ReadVersionThreeData(reader, data, fromFile);
                else if (reportVersion == 4)
                    returnValue = ReadVersionFourData(reader, data, fromFile);
                else if (reportVersion == Version)
                    returnValue = ReadCurrentVersionData(reader, data, fromFile);
            }
            catch (System.IO.EndOfStreamException)
            {
            }

            // Type numbers from records older than version 4 are shifted up by one to match the
            // current numbering.
            if (reportVersion < 4)
                notificationType++;

            return returnValue;
        }


        // Convert the class to a memory stream (byte array)
        public byte[] SerializeDataToByteArray(bool toFile)
        {
            // The count allows each string two bytes per character, or its UTF-8 length where
            // longer, so the fixed-size buffer holds all the writer puts down; any rest stays zero.
            byteCount = ByteCountRequiredMembers() + ByteCountOptionalMembers();
            if(toFile)
                byteCount += sizeof(UInt64);

            // Create our byte array
            byte[] dataToSend = new byte[byteCount];

            // Create our base writer
            System.IO.MemoryStream memStream = new System.IO.MemoryStream(dataToSend);
            System.IO.BinaryWriter byteWriter = new System.IO.BinaryWriter(memStream);

            // Write the first data element (current version see documentation)
            byteWriter.Write(Version);

            // Write the byteCount of this request;
            byteWriter.Write(byteCount);

            // Write the notification type
            byteWriter.Write(notificationType);

            // Write the Notification Number
            byteWriter.Write(notificationNumber);

            // Write the SenderID
            byteWriter.Write(senderID.ToByteArray());

            // Write the IP address
            byteWriter.Write(ipAddress);

            // Write the messageCounter
            byteWriter.Write(messageCounter);

            // Time sent
            byteWriter.Write(timeSent);

            // Machine ID
            if (!String.IsNullOrEmpty(machineID))
            {
                // BinaryWriter writes a length prefix, which takes this ID's 4-byte slot, and the
                // UTF-8 bytes here.
                byteWriter.Write(machineID);
            }
            else
                byteWriter.Write("");

            // UserID
            if (!(String.IsNullOrEmpty(userID)))
            {
                byteWriter.Write(userID);
            }
            else
                byteWriter.Write("");

            // Message
            if (messageID != 0)
            {
                byteWriter.Write(messageID);
            }
            else if (!(String.IsNullOrEmpty(message)))
            {
                byteWriter.Write(message);
            }
            else
                byteWriter.Write(messageID);

            if (toFile)
                byteWriter.Write(timeOffset); // Tool timeoffset from UTC in ticks

            // Computed Checksum
            checksum = ComputeChecksum(dataToSend, byteCount - sizeof(uint));
            byteWriter.Write(checksum);

            // Finished now return the data array
            return dataToSend;
        }


        /// <summary>
        /// Sends one record as a single UDP datagram; success means the whole buffer was handed to
        /// the socket. Failures are caught, asserted in debug builds and reported as false.
        /// </summary>
        public bool SendData(IPAddress toAddress, int port)
        {
            bool returnValue = false;
            try
            {
                // Create a UDP client
                using UdpClient sendClient = new UdpClient();

                // Create the end point
                IPEndPoint sendEndPoint = new IPEndPoint(toAddress, port);

                // Write the data
                Byte[] dataToSend = this.SerializeDataToByteArray(false);
                if (dataToSend != null)
                    if (sendClient.Send(dataToSend, dataToSend.Length, sendEndPoint) == dataToSend.Length)
                        returnValue = true;

                // Close our client
                sendClient.Close();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.Assert(false,"Send Data Failed in Notify Data.cs of notification control:" + ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Appends one record to the log file, so a file is a plain sequence of records; ReadWrite
        /// sharing lets readers open the file while it is written.
        /// </summary>
        public bool SaveData(string fileName)
        {
            bool returnValue = false;
            try
            {
                System.Diagnostics.Debug.WriteLine("Writing Log to Disk Time: " + System.DateTime.Now.ToString("hh:mm:ss.fff"));

                // Serialize the data to a byte array
                Byte[] fileData = this.SerializeDataToByteArray(true);

                if (fileData != null)
                {
                    // Append the data to the file
                    using (System.IO.Stream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite))
                    {
                        fileStream.Write(fileData, 0, fileData.Length);
                        returnValue = true;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.Assert(false,ex.Message);
            }
            finally
            {
                System.Diagnostics.Debug.WriteLine("Finished Writing Log to Disk Time: " + System.DateTime.Now.ToString("hh:mm:ss.fff"));
            }
            return returnValue;
        }

        /// <summary>
        /// Reads one record starting at the stream's current position, using the byte count stored
        /// after the version byte to know how much to take.
        /// </summary>
        public bool ReadDataFromFileStream(System.IO.Stream stream)
        {
            bool success = false;
            if (stream != null)
            {
                long baseStreamPosition = stream.Position;

                System.IO.BinaryReader byteReader = new System.IO.BinaryReader(stream);
                byte reportVersion = byteReader.ReadByte();
                if (reportVersion == 1)
                {
                    ulong byteCount = byteReader.ReadUInt64();
                    // A byte count smaller than the fixed size for that version is rejected before
                    // any buffer is allocated.
                    if (byteCount >= ByteCountRequiredMembersVersionOne())
                    {
                        // Reset the stream position
                        stream.Position = baseStreamPosition;
                        // The record must fit in what is left of the stream; this also rejects a
                        // zero count.
                        if (byteCount > 0 && byteCount <= (ulong)(stream.Length - baseStreamPosition))
                        {
                            // Read the data and parse
                            Byte[] existingData = new Byte[byteCount];
                            // A single Read call is assumed to return all requested bytes.
                            stream.Read(existingData, 0, (int)byteCount);

                            // Parse the bytes
                            success = this.DeserializeFromByteArray(existingData, true);
                        }
                    }
                }
                else if (reportVersion == 2)
                {
                    ulong byteCount = byteReader.ReadUInt64();
                    if (byteCount >= ByteCountRequiredMembersVersionTwo())
                    {
                        // Reset the stream position
                        stream.Position = baseStreamPosition;
                        if (byteCount > 0 && byteCount <= (ulong)(stream.Length - baseStreamPosition))
                        {
                            // Read the data and parse
                            Byte[] existingData = new Byte[byteCount];
                            stream.Read(existingData, 0, (int)byteCount);

                            // Parse the bytes
                            success = this.DeserializeFromByteArray(existingData, true);
                        }
                    }
                }
                else if (reportVersion == 3)
                {
                    ulong byteCount = byteReader.ReadUInt64();
                    if (byteCount >= ByteCountRequiredMembers())
                    {
                        // Reset the stream position
                        stream.Position = baseStreamPosition;
                        if (byteCount > 0 && byteCount <= (ulong)(stream.Length - baseStreamPosition))
                        {
                            // Read the data and parse
                            Byte[] existingData = new Byte[byteCount];
                            stream.Read(existingData, 0, (int)byteCount);

                            // Parse the bytes
                            success = this.DeserializeFromByteArray(existingData, true);
                        }
                    }

                }
                else if (reportVersion == 4)
                {
                    ulong byteCount = byteReader.ReadUInt64();
                    if (byteCount >= ByteCountRequiredMembers())
                    {
                        // Reset the stream position
                        stream.Position = baseStreamPosition;
                        if (byteCount > 0 && byteCount <= (ulong)(stream.Length - baseStreamPosition))
                        {
                            // Read the data and parse
                            Byte[] existingData = new Byte[byteCount];
                            stream.Read(existingData, 0, (int)byteCount);

                            // Parse the bytes
                            success = this.DeserializeFromByteArray(existingData, true);
                        }
                    }

                }
                else if (reportVersion == Version)
                {
                    ulong byteCount = byteReader.ReadUInt64();
                    if (byteCount >= ByteCountRequiredMembers())
                    {
                        // Reset the stream position
                        stream.Position = baseStreamPosition;
                        if (byteCount > 0 && byteCount <= (ulong)(stream.Length - baseStreamPosition))
                        {
                            // Read the data and parse
                            Byte[] existingData = new Byte[byteCount];
                            stream.Read(existingData, 0, (int)byteCount);

                            // Parse the bytes
                            success = this.DeserializeFromByteArray(existingData, true);
                        }
                    }
                }
            }
            return success;
        }
        #endregion
    }
}
