// Stands in for the OpenSCL library: loads an SCL file into the IEC61850.SCL model and writes it back.
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using IEC61850.SCL;

namespace OpenSCL
{
    public class Object
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(tSCL));

        /// <summary>
        /// Reads the SCL file; the edition (always "Ed2" here) does not change how it is read.
        /// </summary>
        public Object(string file, string edition)
        {
            using (FileStream stream = File.OpenRead(file))
            {
                Configuration = (tSCL)serializer.Deserialize(stream);
            }
        }

        public tSCL Configuration { get; set; }

        public tIED[] Devices
        {
            get { return Configuration.IED; }
        }

        public tIED GetIED(int index)
        {
            return Devices[index];
        }

        public void Serialize(string file)
        {
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            namespaces.Add("", Namespaces.Scl);
            namespaces.Add("xsi", XmlSchema.InstanceNamespace);
            XmlWriterSettings settings = new XmlWriterSettings() { Indent = true, Encoding = new UTF8Encoding(false) };
            using (XmlWriter writer = XmlWriter.Create(file, settings))
            {
                serializer.Serialize(writer, Configuration, namespaces);
            }
        }
    }
}
