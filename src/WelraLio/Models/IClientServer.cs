namespace WelraLio.Models
{
    /// <summary>
    /// Общие свойства сервера iiko клиента: IikoServerInfo, ClientXML
    /// </summary>
    public interface IClientServer
    {
        string Edition { get; set; }
        string DepartmentName { get; set; }
        string iikoLogin { get; set; }
        string Crmid { get; set; }
    }
}
