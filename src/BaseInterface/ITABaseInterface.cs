using System;
using System.Linq;
using System.ServiceModel;
using CalroVex.XmlRpc;

namespace CalroVex.XmlRpc.BaseInterface
{
    /// <summary>
    /// This interface defines all the methods that must be implemented by a Base TA services layer object.  
    /// All instrument and module interfaces must use a class that inherits from the ITaService interface.
    /// </summary>
    public interface ITABaseInterface
    {
        // This is the method that the XML-RPC client uses to perform 
        // introspection on remote objects when the client does not 
        // know static types for the remote objects ahead of time.  
        [OperationContract, TAMethod(RemoteName = "system.methodList")]
        string[] system_methodList();

        // This is the same as the above, but returns method signatures
        [OperationContract, TAMethod(RemoteName = "system.methodDefs")]
        object[] system_methodDefs(string MethodName);

        // And this returns descriptive text
        [OperationContract, TAMethod(RemoteName = "system.methodInfo")]
        string system_methodInfo(string MethodName);

        /// <summary>
        /// Returns reply data for the session; the session ID returned here is what system_logout
        /// expects.
        /// </summary>
        [OperationContract, TAMethod(RemoteName = "system.login")]
        TALoginReplyStruct system_login(TALoginStruct logStru);

        [OperationContract, TAMethod(RemoteName = "system.logout")]
        bool system_logout(string sessionId);

        /// <summary>
        /// Resets the client watchdog; clients must call it before the timeout set by
        /// system_setTimeout expires.
        /// </summary>
        [OperationContract, TAMethod(RemoteName = "system.keepAlive", Description = "Kick the XMLRPC client watchdog timer", AllowIntrospection = true, MethodEncryption = true )]
        int system_keepAlive();


        /// <summary>
        /// Set the seconds before XML-RPC client watchdog timer time out
        /// This will also perform keep alive.
        /// </summary>
        /// <param name="seconds"></param>
        /// <returns></returns>
        [OperationContract, TAMethod(RemoteName = "system.setTimeout", Description = "Set a new timout in Seconds for the XML-RPC client watchdog timer", AllowIntrospection = true, MethodEncryption = true)]
        int system_setTimeout(int seconds);

        /// <summary>
        /// Get all the data type definition from the Instrument.  The Byte encoding, usage should be documented for this method
        /// added for only VB sample application need.
        /// </summary>
        /// <returns>Constant data definition</returns>
        [OperationContract, TAMethod(RemoteName = "system.getDataTypeSource", Description = "Get data definition text from the server.", AllowIntrospection = true, MethodEncryption = true)]
        string system_getDataTypeSource();


        /// <summary>
        /// The overwrite flag and offset let a client write a file in several chunks.
        /// </summary>
        [OperationContract, TAMethod(RemoteName = "system.saveFile", Description = "Save a file to the instrument current directory ", AllowIntrospection = true, MethodEncryption = true)]
        bool system_saveFile(string fileName, byte[] data, bool overritten, int offset);

        /// <summary>
        /// This api allows the xmlrpc client to pull the file saved in the given path.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="sOffset"></param>
        /// <param name="sBuffsize"></param>
        /// <returns></returns>
        [OperationContract, TAMethod(RemoteName = "system.fileXfer", Description = "Transfer file from server to client and use int for offset and buffer size",  AllowIntrospection = true, MethodEncryption = true)]
        byte[] system_fileXfer(String filename, int sOffset, int sBuffsize);
    }

    /// <summary>
    /// States a procedure can be in. Numbers are sent as they stand over the remote calls, so the
    /// values must not change.
    /// </summary>
    public enum ProcedureState
    {
        Unknown = 0,
        Offline = 1,
        Common_Procdeure_State_Idle = 2,
        Common_Procdeure_State_Running = 3,
        Common_Procedrue_State_Hold = 4,
        Common_Procdeure_State_Complete = 5,
        Common_Procdeure_State_Incomplete = 6,
        Timeout = 7,
        Common_Procdeure_State_PostTest = 8,
        Common_Procdeure_State_PreTest = 9,
        Common_Procdeure_State_Setup = 10
    }

    /// <summary>
    /// Kinds of value commands.
    /// </summary>
    public enum TACommandType
    {
        TAGET_VALUE = 0,
        TASET_VALUE = 1
    }

    /// <summary>
    /// Parameter of system_login.
    /// </summary>
    public struct TALoginStruct
    {
    }

    /// <summary>
    /// Reply of system_login.
    /// </summary>
    public struct TALoginReplyStruct
    {
        /// <summary>
        /// Session ID that system_logout takes.
        /// </summary>
        public string sessionId;
    }
}
