// Stand-in for the licence activation program (Activator.exe) that Licensing.Activate starts.
// It stands for the licence server, which can't be had here: it always refuses, writes no key
// and exits.
using System;

static class Program
{
    static int Main()
    {
        Console.Error.WriteLine("Activation refused: no licence server is available.");
        return 1;
    }
}
