// Stands in for the shop's API: starts the in-memory stand-in server until the process is ended.
// mono RedCartApi.exe <prefix, e.g. http://127.0.0.1:8099/> <api key>
using System;
using System.Threading;

namespace RedCartApi
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Użycie: RedCartApi.exe <prefiks, np. http://127.0.0.1:8099/> <klucz API>");
                return 1;
            }
            new SerwerApi(args[1]).Start(args[0]);
            Console.WriteLine("Zastępcze API sklepu nasłuchuje na " + args[0]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
