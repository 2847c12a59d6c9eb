namespace CalroVex.XmlRpc.Properties
{
    /// <summary>
    /// 4500-4549: Trios(10)
    /// Numbers are fixed identifiers carried in records as notificationNumber, so existing values
    /// must not be renumbered.
    /// </summary>
    [System.CLSCompliant(false)]
    public static class NotificationNumber
    {
        // TAGlobal 
        public const int NotifyThermalInstrumentBadXmlRpcFunctionNameOrParameterType = 4500;       // "XmlRpc call failed, certain XmlRpc function was called with bad parameters"
        public const int NotifyThermalInstrumentResponseTimeout = 4501;                             //"Communication with an External Instrument has timed out. " + info1 
        public const int NotifyConnectionToInstrumentLost = 4502;                                   // "Connection to the instrument was lost"
        public const int NotifyDeserializeSequnceFileFailed = 4503;                                 // "Deserialize sequence file failed, invalid sequence file format."  
        public const int NotifySerializeSequnceFileFailed = 4504;                                   // "Serialize sequence file to string failed."
        public const int NotifyDeserializeXmlToObjectFailed = 4505;                                 // "Deserialize XML failed"
        public const int DatatypeNotHandledWhenGetTypeByName = 4506;                                 // "Unknow/Not Handled Datatype:" + dataType + className
        public const int NotifyCompileInstrumentTypeFileFailed = 4507;                              // "Unable to compile instrument type file."
        public const int NotifyBinaryObjectFailed = 4508;                                           // "BinaryWriter Failed"
        public const int NotifyCloneObjetFailed = 4509;                                             // "Clone object failed."
        public const int NotifyConvertObjectToByteArrayFailed = 4510;                               // "Object to byte array converting failed"
        public const int NotifySaveXmlRpcToLogFailed = 4511;                                        // "XmlRpc call failed -"
        public const int SynchronizeFolderFailed = 4512;                                            // "Synchronize MicroModule archived sequence failed."
        public const int ReconnectToInstrumentFailed = 4513;                                        // "Lost connection to the Instrument. Please close and restart Application"
        public const int ReconnectToInstrumentFailed2 = 4514;                                       // "Reconnection to the Instrument Failed. Please close and restart Application"
        public const int GetEndPointIPFailed = 4515;                                                 //"Get EndPoint IP Failed"
        public const int BytesToFloatConversionFailed = 4516;                                        // "Failed to convert XMLRPC 'bytes' to 'floats'."
        public const int BytesToFloatConversionFailed2 = 4517;                                        // ""Remote Communication Failled - Bytes sent to floats deserialization failed."
        public const int FloatToBytesConversionFailed = 4518;                                        // Remote Communication Failled - byte[] sent to float[] deserialization failed. "
        public const int CallStaticRemoteMethodFailed = 4519;                                       // "Call Static Remote Method Failed"
        public const int CannotLoadTypedInterfaceDll = 4520;                                       // string.Format("Trios Typed Interface Dlls Loaded Failed for Variables and Procedure management from process:{0}\nReason:{1}. ", System.AppDomain.CurrentDomain.FriendlyName, ex.StackTrace.ToString()); "
        public const int InsertSegmentFailed = 4521;                                                 //"Segment Insert Failed. Please contact Field Engineering with details on what you were doing at the time of the failure."
        public const int GetSegmentsFromXmlMethodStringFailed = 4522;                                 // "Get Segments from Xmlmethod string failed."
        public const int GetSegmentsAtFailed = 4523;                                                //"Get Segment At failed"
        public const int GetSegmentArgumentFailed = 4524;                                           // "GetSegmentArgument failed"
        public const int SetSegmentArgumentFailed = 4525;                                          // "SetSegmentArgument failed"
        public const int NotifyGetVariableDataFailed = 4526;                                        // "Get Segment Variable Data failed."
        public const int InvalidInstrumentMode = 4527;                                              // "Invalid Instrument mode"
        public const int NotifySetVariableDataFailed = 4528;                                        // Get Segment Variable Data failed.
    }
}
