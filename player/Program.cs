using Player;

// The host example: starts the Launcher and reads the player's commands on standard input.
string dataPath = Environment.GetEnvironmentVariable("DERBY_DATA")
    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "derby");
Host.Start(dataPath);
Console.WriteLine("Ready. Commands: <control>, <control> <value>, wait <seconds>, screen, hit <car> <car> <speed>, join <name>, leave <name>, drop, rpc <name> <method> <args>, state <name> <x> <y> <z> <yaw> <steer>, quit");
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    string output = Host.Execute(line);
    if (output.Length > 0)
        Console.Write(output.EndsWith('\n') ? output : output + "\n");
}
