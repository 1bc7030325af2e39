// Stand-in for the QAHive host, a program that commands bot runs of the game: it opens the named pipe,
// prints each event line the game sends, answers GameStarted with a Start command and ends on GameFinished.
using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Text.Json;

string pipeName = args.Length > 0 ? args[0] : "QAHive.Default";
int duration = args.Length > 1 ? int.Parse(args[1]) : 30;

using var server = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
Console.WriteLine($"[QAHive] waiting for the game on pipe '{pipeName}'");
server.WaitForConnection();
var utf8 = new UTF8Encoding(false);
using var reader = new StreamReader(server, utf8);
using var writer = new StreamWriter(server, utf8) { AutoFlush = true };

string line;
while ((line = reader.ReadLine()) != null)
{
    Console.WriteLine(line);
    string type;
    try { type = JsonDocument.Parse(line).RootElement.GetProperty("type").GetString(); }
    catch (Exception) { continue; }
    if (type == "GameStarted")
        writer.WriteLine("{\"type\":\"Start\",\"payload\":{\"durationSeconds\":" + duration + ",\"autoStop\":true}}");
    else if (type == "GameFinished")
        break;
}
Console.WriteLine("[QAHive] run over");
return 0;
