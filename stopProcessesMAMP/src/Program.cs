/*
 * Entry point that logs its start and, only when the first command-line argument is "stop",
 * creates a Stopper and runs its stopping sequence. Exceptions thrown while stopping are caught,
 * so the finish message is always logged.
 */
namespace stopProcessesMAMP
{
    using System;
    using System.Linq;

    internal class Program
    {
        private static void Main(string[] args)
        {
            SimpleLogger.Add2LogDirectly("stopProcess process is started.");
            if (args.Count() > 0)
            {
                // The comparison is case-sensitive, so "Stop" or a missing argument skips straight
                // to the finish log.
                if (args[0].ToString() == "stop")
                {
                    SimpleLogger.Add2LogDirectly("stopProcess argument is stop.");
                    try
                    {
                        Console.WriteLine("Stopping MAMP processes...");
                        SimpleLogger.Add2LogDirectly("stopProcess is stopping MAMP processes...");
                        Stopper stopper = new Stopper();
                        stopper.DoStopping();
                    }
                    catch (Exception e)
                    {
                        e.Message.ToString();
                    }
                }
            }
            SimpleLogger.Add2LogDirectly("stopProcess process is finished.");
        }


    }
}
