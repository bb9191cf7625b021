/*
 * Plain property bags for client and server data passed around as JSON: a business client with its
 * licenses and two test reports, and a server record with its current connections. Every value
 * except IsChain and the lists is a string, so dates, counts and versions stay as text and are
 * parsed, if at all, by the code that reads them.
 */
using System.Collections.Generic;

namespace WelraLio.Models
{
    /// <summary>
    /// One license line of a business client; Count, StartDate and EndDate are kept as raw strings,
    /// not numbers or dates.
    /// </summary>
    public class License
    {
        public string Name { get; set; }
        public string Count { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
    }

    /// <summary>
    /// Client record implementing IClient; its two test members reuse the same Checks and
    /// Parameters shapes.
    /// </summary>
    public class BizClient : IClient
    {
        public string UID { get; set; }
        public string LicenseName { get; set; }
        public List<License> LicenseInfo { get; set; }
        public string Info { get; set; }
        public string ServerAddress { get; set; }
        public string IikoWeb { get; set; }
        public string Version { get; set; }
        public string URL { get; set; }
        public string Period { get; set; }
        public string iikoPass { get; set; }
        public iikoBizTest iikoBizTest { get; set; }
        public TransportTest TransportTest { get; set; }
        public string Adress { get; set; }
        public string Email { get; set; }
        public string EmailByOrder { get; set; }
        public string LegalName { get; set; }
    }

    /// <summary>
    /// Server record implementing both IClient and IClientServer; it carries the login, a plain and
    /// a hashed password field, license text and the list of current connections.
    /// </summary>
    public class IikoServerInfo : IClient, IClientServer
    {
        public string UID { get; set; }
        public string iikoLogin { get; set; }
        public string iikoPassSHA1 { get; set; }
        public string iikoPass { get; set; }
        public string Version { get; set; }
        public string Edition { get; set; }
        public string ServerAddress { get; set; }
        public string DepartmentName { get; set; }
        public string Crmid { get; set; }
        public string JurPersonName { get; set; }
        public string ClientAddress { get; set; }
        public string IikoPeriodDate { get; set; }
        public string IikoPeriodLenght { get; set; }
        public bool IsChain { get; set; }
        public string LicenseInfoText { get; set; }
        public string LicenseName { get; set; }
        public List<Connections> ConnectionsInfo { get; set; }
    }

    public class Connections
    {
        public string IpAdress { get; set; }
        public string ComputerName { get; set; }
        public string TerminalName { get; set; }
        public string Login { get; set; }
        public string ModuleId { get; set; }
        public string ModuleName { get; set; }
        public string ModuleDisplayName { get; set; }
        public string LastActivity { get; set; }
    }

    /// <summary>
    /// iikoBizTest and TransportTest have the same shape, a list of check results and a list of
    /// name/value parameters, so code handling one can read the other the same way.
    /// </summary>
    public class iikoBizTest
    {
        public List<Checks> Checks { get; set; }
        public List<Parameters> Parameter { get; set; }
    }

    public class TransportTest
    {
        public List<Checks> Checks { get; set; }
        public List<Parameters> Parameter { get; set; }
    }

    public class Checks
    {
        public string Check { get; set; }
        public string Result { get; set; }
        public string Info { get; set; }
    }

    public class Parameters
    {
        public string Parameter { get; set; }
        public string Value { get; set; }
    }
}
