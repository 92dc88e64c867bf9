// Stand-in for the PeltaRen application that the updater installs and launches: it only says that it started, and from where.
namespace PeltaRen
{
    using System;

    internal class Program
    {
        private static void Main(string[] args)
        {
            Console.WriteLine($"PeltaRen started from {AppDomain.CurrentDomain.BaseDirectory}");
        }
    }
}
