// Запуск стенд-инов: Stubs.exe LOGIN PASSWORD [PORT] (на Linux через mono). Сервер iiko, Confluence,
// partners.iiko.ru и статистика слушают 127.0.0.1 с порта PORT (8080) подряд, с одной учётной записью.
using System;
using System.Threading;

namespace Stubs
{
    public class Stands
    {
        public readonly IikoServer Iiko;
        public readonly ConfluenceServer Confluence;
        public readonly PartnersServer Partners;
        public readonly StatisticServer Statistic = new StatisticServer();

        //Страница 1 Confluence хранит ту же учётную запись как запись partners.iiko.ru
        public Stands(string login, string password, Func<int> nextPort)
        {
            Iiko = new IikoServer(login, password);
            Confluence = new ConfluenceServer(login, password);
            Confluence.Pages["1"] = new[] { login, password };
            Partners = new PartnersServer(login, password);
            Iiko.Start(nextPort());
            Confluence.Start(nextPort());
            Partners.Start(nextPort());
            Statistic.Start(nextPort());
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("Stubs.exe LOGIN PASSWORD [PORT]");
                return 1;
            }
            int port = args.Length > 2 ? int.Parse(args[2]) : 8080;
            Stands stands = new Stands(args[0], args[1], () => port++);

            Console.WriteLine("Узлы config.xml:");
            Console.WriteLine($"  <ConfluenceAddress>{stands.Confluence.Address}</ConfluenceAddress>");
            Console.WriteLine($"  <PartnersAddress>{stands.Partners.Address}</PartnersAddress>");
            Console.WriteLine($"  <StatisticAddress>{stands.Statistic.Address}</StatisticAddress>");
            Console.WriteLine("  <PageNumber>1</PageNumber>");
            Console.WriteLine($"Сервер iiko: {stands.Iiko.Address}, логин {args[0]}");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
