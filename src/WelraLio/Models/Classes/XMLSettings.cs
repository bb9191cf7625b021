/*
 * XmlSerializer mapping of the Settings root that Config.CreateConfig writes; element names,
 * spelling included, must match that file exactly.
 */
using System.Xml.Serialization;

namespace WelraLio.Models
{
    [XmlRoot(ElementName ="Settings")]
    public class Settings
    {
        [XmlElement(ElementName ="ConfluenceLogin")]
        public object ConfluenceLogin { get; set; }

        [XmlElement(ElementName ="ConfluencefPass")]
        public object ConfluencefPass { get; set; }

        [XmlElement(ElementName ="PartnersLogin")]
        public object PartnersLogin { get; set; }

        [XmlElement(ElementName ="PartnersPass")]
        public object PartnersPass { get; set; }

        /// <summary>
        /// Read as bool, so the element text must be true or false.
        /// </summary>
        [XmlElement(ElementName ="RemembedInputSettings")]
        public bool RemembedInputSettings { get; set; }
    }
}
