/*
 * Holds one client's record as plain settable properties: identity, lists of licenses and
 * connections, server and address details, and two test results. There is no validation and no
 * defaults, so the lists and test objects stay null until assigned.
 */
using System;
using System.Collections.Generic;

namespace WelraLio.Models
{
    public class Client
    {
        public string UID { get; set; }
        public string Name { get; set; }
        public List<License> LicenseInfo { get; set; }
        public List<Connections> ConnectionsInfo { get; set; }
        public string Info { get; set; }
        public string ServerAddress { get; set; }
        public string Version { get; set; }
        public string URL { get; set; }
        public string Period { get; set; }
        public string iikoUserPass { get; set; }
        public iikoBizTest iikoBizTest { get; set; }
        public TransportTest TransportTest { get; set; }
        public string Adress { get; set; }
        public string Email { get; set; }
        public string EmailByOrder { get; set; }
        public string UL { get; set; }
    }
}
