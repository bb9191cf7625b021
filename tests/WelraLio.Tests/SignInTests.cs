using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using WelraLio.Models;
using Xunit;

namespace WelraLio.Tests
{
    //Вход на partners.iiko.ru, учётная запись со страницы Confluence, лог ошибок и статистика через стенд-ины
    [Collection("Stands")]
    public class SignInTests
    {
        readonly StandsFixture fixture;

        public SignInTests(StandsFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void PartnersAuth_WrongThenRightAccount()
        {
            Info.PartnersLogin = StandsFixture.Login;
            Info.PartnersPass = "не тот";
            Assert.NotEqual("Успех", Partners.Auth());
            Assert.False(Partners.isAthorized);

            Info.PartnersPass = StandsFixture.Password;
            Assert.Equal("Успех", Partners.Auth());
            Assert.True(Partners.isAthorized);
        }

        [Fact]
        public void GetPass_TakesPartnersAccountFromPageNumber()
        {
            // With no page number, GetPass is expected to leave the login null and not throw.
            Info.PartnersLogin = Info.PartnersPass = null;
            Info.ConfluencePage = null;
            Confluence.GetPass();
            Assert.Null(Info.PartnersLogin);

            Info.ConfluencePage = "1";
            Confluence.GetPass();
            Assert.Equal(StandsFixture.Login, Info.PartnersLogin);
            Assert.Equal(StandsFixture.Password, Info.PartnersPass);
        }

        [Fact]
        public void LoggerError_WritesErrorLogAndSendsIt()
        {
            string text = "Тестовая ошибка " + Guid.NewGuid();
            Logger.Error(text);

            // Single needs exactly one matching file in the folder that StandsFixture creates
            // empty for the whole run.
            string errorLog = Directory.GetFiles(Path.Combine(Info.AdditionalPath, "Logs"), "Error-Log_*.log").Single();
            Assert.Contains(text, File.ReadAllText(errorLog));
            Stopwatch waited = Stopwatch.StartNew();
            while (!Received(text) && waited.Elapsed.TotalSeconds < 10)
            {
                Thread.Sleep(50);
            }
            Assert.True(Received(text));
        }

        private bool Received(string text)
        {
            lock (fixture.Stands.Statistic.Received)
            {
                return fixture.Stands.Statistic.Received.Any(x => x.StartsWith("/microservice/error/updates") && x.Contains(text));
            }
        }
    }
}
