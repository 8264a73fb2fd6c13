// Stand-in for DVDVideoSoft.Utils.VideoInfoDeserializer: reads the media description that dlhpr.getMediaUrlInfo_raw
// gives, <media><title>..</title><duration>..</duration>...<stream url=".." size=".." format=".." width=".."
// height=".." formatId=".."/>...</media>: each plain child element becomes a property (its name, its text),
// each <stream> a StreamDef.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using DVDVideoSoft.dlhpr_extern;

namespace DVDVideoSoft.Utils
{
    public class VideoInfoDeserializer
    {
        private readonly PropsProvider props;
        private string lastError = "";

        public List<VssHelpers.StreamDef> m_vStreams = new List<VssHelpers.StreamDef>();

        public VideoInfoDeserializer(PropsProvider props)
        {
            this.props = props;
        }

        public string getLastError()
        {
            return lastError;
        }

        // 0 when read; 1 when the text is not such a description.
        public uint parse(string xml)
        {
            m_vStreams.Clear();
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(xml);
            }
            catch (XmlException e)
            {
                lastError = e.Message;
                return 1;
            }
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (!(node is XmlElement element))
                    continue;
                if (element.Name == "stream")
                    m_vStreams.Add(new VssHelpers.StreamDef
                    {
                        StreamUrl = element.GetAttribute("url"),
                        Size = (ulong)Number(element, "size"),
                        VideoFormat = (WebMediaFormatType)Number(element, "format"),
                        FormatId = (int)Number(element, "formatId"),
                        FrameWidth = (uint)Number(element, "width"),
                        FrameHeight = (uint)Number(element, "height")
                    });
                else
                    props.set(element.Name, element.InnerText);
            }
            return 0;
        }

        private static long Number(XmlElement element, string name)
        {
            long value;
            return long.TryParse(element.GetAttribute(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) && value > 0 ? value : 0;
        }
    }
}
