using System;
using System.Diagnostics;

namespace Alvono.Inox.ConsoleApplication
{
    class Application
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // Show the service's trace output on the console.
            Trace.Listeners.Add(new TextWriterTraceListener(Console.Out));


            Console.WriteLine("Hit Enter to stop the service...");

            Service service = new Service();
            service.Start();

            Boolean done = false;
            do
            {
                // Enter yields a carriage return (0xD) on Windows and a line feed (0xA) under Mono
                // on Linux, and the end of input gives -1; any other typed characters are read and
                // ignored.
                done = (Array.IndexOf(new int[] { 0xD, 0xA, -1 }, Console.Read()) >= 0);
            }
            while (!done);

            service.Stop();
        }
    }
}
