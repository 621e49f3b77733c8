// Stand-in for Update.exe, the update program outside this code that the server starts after
// staticUpdate.Start has downloaded a new version: it does what update.ini beside it says
// (program|new file,old file|...): waits for the program to end, copies each new file over the
// old one, and starts the program again. See README.md, "Stand-ins".
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

static class Update
{
    static int Main(string[] args)
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        string ini = Path.Combine(dir, "update.ini");
        if (!File.Exists(ini)) return 1;
        string[] parts = File.ReadAllText(ini).Split('|');
        string program = Local(parts[0]);
        Thread.Sleep(2000);
        for (int i = 1; i < parts.Length; i++)
        {
            string[] f = parts[i].Split(',');
            if (f.Length != 2) continue;
            File.Copy(Local(f[0]), Local(f[1]), true);
            Console.WriteLine("updated " + Local(f[1]));
        }
        File.Delete(ini);
        if (File.Exists(program)) Process.Start(program);
        return 0;
    }

    //the program writes its paths with backslashes
    static string Local(string p)
    {
        return Path.DirectorySeparatorChar == '/' ? p.Replace('\\', '/').Replace("//", "/") : p;
    }
}
