using System.Linq;
using WelraLio.Models;
using Xunit;

namespace WelraLio.Tests
{
    //Подключение к серверу iiko и кнопки "Лицензия", "Инф о сервере", "Groovy" через стенд-ин сервера
    [Collection("Stands")]
    public class IikoServerTests
    {
        readonly StandsFixture fixture;

        public IikoServerTests(StandsFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void GetServerInfo_ReadsServerAndInstalledLicence()
        {
            fixture.Connect();

            Assert.Equal("Успех", BackOffice.GetServerInfo());
            IikoServerInfo info = Info.iikoServerInfo;
            Assert.Equal(fixture.Stands.Iiko.Version, info.Version);
            Assert.Equal(fixture.Stands.Iiko.Edition, info.Edition);
            Assert.Equal(fixture.Stands.Iiko.ServerName, info.DepartmentName);
            Assert.Equal(fixture.Stands.Iiko.Installed.Id, info.UID);
            // With the initial licence this looks for cells such as <td>iikoOffice</td><td>2</td>,
            // so LicenseInfoText must put each module name directly before its connection count.
            Assert.All(fixture.Stands.Iiko.Installed.Modules, m => Assert.Contains($"<td>{m.Name}</td><td>{m.Connections}</td>", info.LicenseInfoText));
        }

        [Fact]
        public void GetServerInfo_WrongPassword_GivesErrorAndNoLicence()
        {
            fixture.Connect("не тот");

            Assert.StartsWith("Ошибка", BackOffice.GetServerInfo());
            Assert.Null(Info.iikoServerInfo.UID);
        }

        [Fact]
        public void UpdateLicense_InstallsThePortalLicence()
        {
            fixture.Connect();
            BackOffice.GetServerInfo();

            Assert.Equal("Успех", BackOffice.UpdateLicense());
            Assert.Equal(fixture.Stands.Iiko.Portal.Id, Info.iikoServerInfo.UID);
            // Module 300 iikoDelivery exists only in the Portal licence, so finding it proves the
            // licence text was read again after the update.
            Assert.Contains("<td>iikoDelivery</td>", Info.iikoServerInfo.LicenseInfoText);
        }

        [Fact]
        public void Connections_ListsAnOpenSession()
        {
            fixture.Connect();
            string key = BackOffice.Auth();

            WebInterface.Connections();
            BackOffice.Logout(key);

            Assert.Contains(Info.iikoServerInfo.ConnectionsInfo, c => c.Login == StandsFixture.Login && c.IpAdress == "127.0.0.1");
        }

        [Fact]
        public void ServerPages_MonitorBizTransportGroovy()
        {
            fixture.Connect();

            Assert.Contains(fixture.Stands.Iiko.ServerName, WebInterface.iikoMonitor());
            Assert.Contains("Try start consumers", WebInterface.iikoBizTestConnection());
            Assert.DoesNotContain("Try start consumers", WebInterface.iikoBizTestConnection(true));
            Assert.DoesNotContain("Try start consumers", WebInterface.iikoBizTestConnection());
            Assert.Contains("<table", WebInterface.iikoTransportTestConnection());
            Assert.Contains("<pre>def a = 1 &amp; 2\nprintln a</pre>", WebInterface.Groovy("def a = 1 & 2\nprintln a"));
        }

        [Fact]
        public void Post_ToClosedPort_GivesPostError()
        {
            // Port 1 on loopback is expected to refuse the connection, and Post must report that
            // in its returned text instead of throwing.
            Assert.StartsWith("Ошибка метода Post", Queries.Post("http://127.0.0.1:1/", "text/plain", null, "", null, null, false));
        }
    }
}
