/*
 * XmlSerializer mapping for an installed online license document whose root element is
 * installedOnlineLicense. Per-module restrictions are stored as separate lists of k keys and v
 * values. Each v may nest further k/v lists, a threshold, and through the threshold a single
 * licence entry with its connection count and validity range. Members typed as object are given no
 * structure here.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace WelraLio.Models
{
    [XmlRoot(ElementName ="installedOnlineLicense")]
    public class InstalledOnlineLicense
    {

        [XmlElement(ElementName ="version")]
        public int Version { get; set; }

        [XmlElement(ElementName ="id")]
        public string Id { get; set; }

        [XmlElement(ElementName ="hwId")]
        public string HwId { get; set; }

        [XmlElement(ElementName ="name")]
        public object Name { get; set; }

        [XmlElement(ElementName ="companyName")]
        public string CompanyName { get; set; }

        [XmlElement(ElementName ="organizationId")]
        public string OrganizationId { get; set; }

        [XmlElement(ElementName ="crmOrganizationId")]
        public int CrmOrganizationId { get; set; }

        [XmlElement(ElementName ="description")]
        public object Description { get; set; }

        /// <summary>
        /// Generated and Expiration are DateTime, so their element text must be in the XML date
        /// format the serializer accepts or deserialization fails.
        /// </summary>
        [XmlElement(ElementName ="generated")]
        public DateTime Generated { get; set; }

        [XmlElement(ElementName ="expiration")]
        public DateTime Expiration { get; set; }

        [XmlElement(ElementName ="serialNumber")]
        public string SerialNumber { get; set; }

        [XmlElement(ElementName ="iikoUserPasswordHash")]
        public string IikoUserPasswordHash { get; set; }

        [XmlElement(ElementName ="restrictionsByModule")]
        public RestrictionsByModule RestrictionsByModule { get; set; }

        [XmlElement(ElementName ="moduleNames")]
        public ModuleNames ModuleNames { get; set; }

        [XmlElement(ElementName ="signatures")]
        public object Signatures { get; set; }

        [XmlElement(ElementName ="certificates")]
        public object Certificates { get; set; }
    }





    [XmlRoot(ElementName = "i")]
    public class LicenceI
    {
        [XmlElement(ElementName = "to")]
        public string To { get; set; }
        [XmlElement(ElementName = "connectionsCount")]
        public int ConnectionsCount { get; set; }
        [XmlElement(ElementName = "tags")]
        public object Tags { get; set; }
        [XmlElement(ElementName = "from")]
        public DateTime From { get; set; }
    }

    [XmlRoot(ElementName = "restrictionsByModule")]
    public class RestrictionsByModule
    {
        /// <summary>
        /// K and V are two independent lists filled from repeated k and v elements directly under
        /// this node; nothing links them, so any pairing rests on their order.
        /// </summary>
        [XmlElement(ElementName = "k")]
        public List<int> K { get; set; }
        [XmlElement(ElementName = "v")]
        public List<V> V { get; set; }
    }

    [XmlRoot(ElementName = "v")]
    public class V
    {
        /// <summary>
        /// Id is nullable, so a v element without an id child reads as null instead of 0.
        /// </summary>
        [XmlElement(ElementName = "id")]
        public int? Id { get; set; }
        [XmlElement(ElementName = "threshold")]
        public Threshold Threshold { get; set; }
        [XmlElement(ElementName = "k")]
        public List<int> K { get; set; }
        /// <summary>
        /// VinV holds v elements nested inside this v, so the structure can recurse to any depth.
        /// </summary>
        [XmlElement(ElementName = "v")]
        public List<V> VinV { get; set; }
    }

    [XmlRoot(ElementName = "threshold")]
    public class Threshold
    {
        /// <summary>
        /// A threshold has a cls attribute plus either text content or a list child; both are
        /// mapped so either form can be read.
        /// </summary>
        [XmlAttribute(AttributeName = "cls")]
        public string Cls { get; set; }

        [XmlText]
        public string Text { get; set; }
        [XmlElement(ElementName = "list")]
        public ListLic List { get; set; }
    }

    [XmlRoot(ElementName = "list")]
    public class ListLic
    {
        [XmlElement(ElementName = "i")]
        public LicenceI I { get; set; }
    }

    [XmlRoot(ElementName = "moduleNames")]
    public class ModuleNames
    {
        /// <summary>
        /// Module names use the same separate k and v lists, with string values.
        /// </summary>
        [XmlElement(ElementName = "k")]
        public List<int> K { get; set; }
        [XmlElement(ElementName = "v")]
        public List<string> V { get; set; }
    }
}
