using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using CalroVex.XmlRpc.Properties;

namespace CalroVex.XmlRpc
{
    /// <summary>
    /// Bit flags meant to be combined; HIRES (0x08) is listed after PCELL (0x10) but the values do
    /// not overlap.
    /// </summary>
    public enum AccessoryBitmap
    {
        ACCY_AUTOSAMPLER = 0x01,
        ACCY_MFC = 0x02,
        ACCY_MODULATED = 0x04,
        ACCY_PCELL = 0x10,
        ACCY_HIRES = 0x08,
        ACCY_HUMIDITY = 0x20,
        /// <summary>
        /// This flag sits in bit 30, far from the others.
        /// </summary>
        ACCY_21CFR = 0x40000000
    }

    /// <summary>
    /// Defining the interface of automatic emulator class.
    /// </summary>
    public interface IBytesConvert
    {
        byte[] Bytes { get; set; }
        float[] Floats { get; set; }        
    }

    /// <summary>
    /// Names a service method for XML-RPC and says how it is offered.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class TAMethodAttribute : Attribute
    {
        /// <summary>
        /// Name of the method as the XML-RPC client calls it.
        /// </summary>
        public string RemoteName { get; set; }

        /// <summary>
        /// Descriptive text of the method.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Whether introspection lists the method.
        /// </summary>
        public bool AllowIntrospection { get; set; }

        /// <summary>
        /// Whether the method's calls are encrypted.
        /// </summary>
        public bool MethodEncryption { get; set; }
    }
}
