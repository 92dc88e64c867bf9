/*
 * Writes each log message as one line to the console, with no file output or levels.
 */
namespace Updater.Library
{
    using System;

    internal class Logger
    {
        public static void Log(string message)
        {            
            Console.WriteLine(message);
        }
    }
}
