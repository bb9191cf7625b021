using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Stubs;
using WelraLio.Models;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelraLio.Tests
{
    //Стенд-ины на свободных портах 127.0.0.1; Info указывает на них и на временную папку программы.
    public class StandsFixture : IDisposable
    {
        public const string Login = "tester";
        public const string Password = "пароль 1";
        public readonly Stands Stands;

        public StandsFixture()
        {
            //ProgramInstance читает версию WelraLio.exe из рабочей папки, как у запущенной программы
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Stands = new Stands(Login, Password, FreePort);
            Info.ConfluenceAddress = Stands.Confluence.Address;
            Info.PartnersAddress = Stands.Partners.Address;
            Info.StatisticAddress = Stands.Statistic.Address;
            // The "N" format gives 32 hex digits without dashes, so each run gets its own folder
            // name.
            Info.AdditionalPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "WelraLio.Tests." + Guid.NewGuid().ToString("N"))).FullName;
            // ClientsTests restores this value after switching logins, and its saved password is
            // tied to it.
            Info.ConfluenceLogin = Login;
        }

        //Сервер iiko стенд-ина с учётной записью и паролем
        public void Connect(string password = Password)
        {
            Info.iikoServerInfo = new IikoServerInfo { ServerAddress = Stands.Iiko.Address.Replace("http://", ""), iikoLogin = Login, iikoPass = password };
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            Directory.Delete(Info.AdditionalPath, true);
        }
    }

    [CollectionDefinition("Stands")]
    public class StandsCollection : ICollectionFixture<StandsFixture>
    {
    }
}
