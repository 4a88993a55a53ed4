/*
 * Each Cmd in Cmds is written to XML as a repeated Cmd element with no wrapping element, carrying
 * only operation_code, since text is ignored.
 */
using System.Xml.Serialization;

namespace EasyBD.Project
{
    public class CmdInfoType1
    {
        [XmlElement("Cmd")]
        public Cmd[] Cmds;
    }

    public class Cmd
    {
        public string operation_code;

        [XmlIgnore]
        public string text;
    }
}
