namespace WelraLio.Models
{
    /// <summary>
    /// Общие свойства клиента: BizClient, IikoServerInfo, ClientXML
    /// </summary>
    public interface IClient
    {
        string UID { get; set; }
        string LicenseName { get; set; }
        string ServerAddress { get; set; }
        string Version { get; set; }
        string iikoPass { get; set; }
    }
}
