// Stand-in for the phone: runs the app and reads typed commands, one a line (see README).
using LorlaLia.PhoneHost;

Host host = Host.Start(args);
host.Output += Console.WriteLine;
Console.WriteLine(Settle(host));
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if (line.StartsWith("wait "))
    {
        Console.WriteLine(host.WaitFor(line.Substring(5)) ? host.Screen() : "(no apareció: " + line.Substring(5) + ")");
        continue;
    }
    string answer = host.Send(line);
    Console.WriteLine(answer ?? Settle(host));
}

// Shows the screen once it stops changing, so the answer to a call to the server is in it.
static string Settle(Host host)
{
    string last = host.Screen();
    for (int i = 0, same = 0; i < 50 && same < 3; i++)
    {
        Thread.Sleep(150);
        string now = host.Screen();
        same = now == last ? same + 1 : 0;
        last = now;
    }
    return last;
}
