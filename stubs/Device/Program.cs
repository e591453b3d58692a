// The phone as a console program: starts the head and reads one command a line on stdin, printing the lines
// shown and the screen after each (`dotnet run --project stubs/Device [-- --head PATH.dll]`).
using System;
using System.Reflection;

namespace DeviceStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Assembly head = null;
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--head")
                    head = Assembly.LoadFrom(args[i + 1]);
            var phone = new PhoneDriver();
            Console.WriteLine(phone.Start(head));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                    break;
                Console.WriteLine("> " + line);
                Console.WriteLine(phone.Execute(line));
            }
            return 0;
        }
    }
}
