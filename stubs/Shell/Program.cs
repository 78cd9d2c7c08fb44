// The device's shell: launches the app, then reads one command a line from standard input and prints the
// screen after launch and after each command (see README.md for the commands).
using System;
using System.Reflection;
using Emulator;

Console.Write(Device.Launch(Assembly.Load("ZenleRa.Droid")));
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if (line.Trim().Length > 0)
        Console.Write(Device.Command(line));
}
