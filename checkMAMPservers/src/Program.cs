/*
 * Runs the running check, adds the service check when the first argument is "services", prints
 * each result and returns the sum as the exit code.
 */
using System;
using System.Linq;

namespace checkMAMPservers
{
    class Program
    {
        
        static int Main(string[] args)
        {
           
            ProcessChecker _prChecker = new ProcessChecker();
            int runing = _prChecker.CheckRunnig();
            
            Console.WriteLine("MAMP Servers/MAMP-MAMP PRO apps runnig result:"+ runing);

            if (args.Count() > 0)
            {
                if (args[0] == "services")
                {
                    int result = _prChecker.CheckServices();
                    Console.WriteLine("MAMP PRO Services running result:" + result);
                    // The exit code can thus be 0, 1, 2 or 3; running apps plus an active service
                    // give 3.
                    runing = runing + result;
                }
            }

            
            Console.WriteLine("Runnig result:" + runing);
            return runing;
        }

    }
}
