/*
 * Runs one IikoServerInfo through XML.ConvertToClientXML, XML.Write and XML.Read in the temporary
 * Info.AdditionalPath that StandsFixture creates. It checks two things. First, a password saved
 * under one Info.ConfluenceLogin must not come back when the file is read under another login.
 * Second, a truncated Clients.xml must survive the next Read and Write pair as Clients.xml.bak.
 */
using System.IO;
using WelraLio.Models;
using Xunit;

namespace WelraLio.Tests
{
    //Список подключений: сервер сохраняется в Clients.xml с зашифрованным паролем
    [Collection("Stands")]
    public class ClientsTests
    {
        [Fact]
        public void ClientsXml_KeepsPasswordEncryptedForTheDomainLogin()
        {
            // Set before Write because the saved password is expected to decode only under this
            // same login, as the check after the switch shows.
            Info.ConfluenceLogin = StandsFixture.Login;
            IikoServerInfo server = new IikoServerInfo { ServerAddress = "127.0.0.1:9080", iikoLogin = "admin", iikoPass = "Секрет-42", UID = "LIC-1", Version = "8.5" };
            XML.ClientsList = new System.Collections.Generic.List<ClientXML> { XML.ConvertToClientXML(server) };
            XML.Write();

            Assert.DoesNotContain("Секрет-42", File.ReadAllText(Path.Combine(Info.AdditionalPath, "Clients.xml")));
            XML.Read();
            Assert.Equal("127.0.0.1:9080", XML.ClientsList[0].ServerAddress);
            Assert.Equal("Секрет-42", XML.ClientsList[0].iikoPass);

            Info.ConfluenceLogin = "другой";
            XML.Read();
            // Restored before the assertion, so a failure cannot leave the shared static login
            // changed for later tests in the collection.
            Info.ConfluenceLogin = StandsFixture.Login;
            Assert.NotEqual("Секрет-42", XML.ClientsList[0].iikoPass);

            //Испорченный файл не читается, но и не теряется при следующей записи
            string path = Path.Combine(Info.AdditionalPath, "Clients.xml");
            // A cut-off document. The test expects Read to give up on it without throwing and the
            // following Write to keep this exact text in Clients.xml.bak.
            File.WriteAllText(path, "<ArrayOfClientXML><ClientXML>");
            XML.Read();
            XML.Write();
            Assert.Equal("<ArrayOfClientXML><ClientXML>", File.ReadAllText(path + ".bak"));
        }
    }
}
