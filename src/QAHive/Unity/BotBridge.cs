/*
 * Links the game to an external host process over a named pipe, with one JSON object per line in
 * each direction. Connect opens the client pipe and starts a background thread that reads lines,
 * pulls out each line's "type" field and queues the line. Update, on Unity's main thread, empties
 * the queue and raises CommandReceived, so handlers never run on the reader thread. Outgoing
 * events are wrapped with a type, a UTC timestamp and a payload, then written under a lock.
 * Disconnect on quit stops the loop and disposes the streams.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using UnityEngine;

namespace QAHive.Unity
{
    /// <summary>Одно пришедшее от ПК действие (внутренний формат).</summary>
    [Serializable]
    public class BotCommand
    {
        public string type;
        public string rawJson;
        /// <summary>
        /// Deserializes the whole received line again, so the fields of T map to the line's
        /// top-level keys.
        /// </summary>
        public T Parse<T>() => JsonUtility.FromJson<T>(rawJson);
    }

    public class BotBridge : MonoBehaviour, IService
    {
        public BotController Bot;
        public int ConnectTimeoutMs = 3000;

        public const string PipeEnvVariable = "QAHIVE_PIPE";
        public const string DefaultPipeName = "QAHive.Default";

        private NamedPipeClientStream _pipe;
        private StreamWriter _writer;
        private StreamReader _reader;
        private Thread _readThread;
        private volatile bool _running;
        private readonly object _writeLock = new object();
        private readonly ConcurrentQueue<BotCommand> _incoming = new ConcurrentQueue<BotCommand>();

        public event Action<BotCommand> CommandReceived;

        public bool IsConnected => _pipe != null && _pipe.IsConnected;

        public void Init()
        {
            // Without a connection IsConnected stays false, and SendEventRaw drops every event
            // without an error.
            if (BotContext.IsBotRun || CMS.GetConfig<ConfigMain>().createBot)
                Connect();
        }

        public void CreateBot()
        {
            Bot = gameObject.AddComponent<BotController>();
            Bot.Init();
        }

        private void Update()
        {
            // Empties the whole queue each frame, so commands that arrive between frames are
            // delivered in arrival order.
            while (_incoming.TryDequeue(out var cmd))
                CommandReceived?.Invoke(cmd);
        }

        private void OnApplicationQuit()
        {
            Disconnect();
        }

        public void SendEvent(string type, object payload = null)
        {
            string p = payload == null ? null : JsonUtility.ToJson(payload);
            SendEventRaw(type, p);
        }

        public void SendEventRaw(string type, string payloadJson)
        {
            if (!IsConnected) return;

            string time = DateTime.UtcNow.ToString("o");
            // A null or empty payloadJson becomes the literal null; any other value is inserted as
            // is and must already be valid JSON.
            string line = "{\"type\":" + JsonString(type)
                        + ",\"time\":" + JsonString(time)
                        + ",\"payload\":" + (string.IsNullOrEmpty(payloadJson) ? "null" : payloadJson) + "}";

            try
            {
                // The lock keeps lines from different threads from interleaving, and AutoFlush
                // sends each line at once. A failed write is only logged; the pipe stays open.
                lock (_writeLock) _writer.WriteLine(line);
            }
            catch (Exception e)
            {
                Debug.LogWarning($"[BotBridge] Отправка не удалась: {e.Message}");
            }
        }

        private void Connect()
        {
            string name = Environment.GetEnvironmentVariable(PipeEnvVariable);
            if (string.IsNullOrEmpty(name)) name = DefaultPipeName;

            try
            {
                _pipe = new NamedPipeClientStream(".", name,
                    PipeDirection.InOut, PipeOptions.Asynchronous);
                // Blocks the calling thread for up to ConnectTimeoutMs; a timeout throws into the
                // catch below and the game goes on without a host.
                _pipe.Connect(ConnectTimeoutMs);

                // UTF8Encoding(false) writes no byte-order mark, so the host's first line starts
                // directly with "{".
                _writer = new StreamWriter(_pipe, new UTF8Encoding(false)) { AutoFlush = true };
                _reader = new StreamReader(_pipe, new UTF8Encoding(false));

                // Set before the thread starts so that ReadLoop does not exit at once.
                _running = true;
                _readThread = new Thread(ReadLoop) { IsBackground = true, Name = "QAHive-BotBridge" };
                _readThread.Start();

                SendEvent("GameStarted");
                Debug.Log($"[BotBridge] Подключено к QAHive (pipe: {name}).");
            }
            catch (Exception e)
            {
            Debug.LogWarning($"[BotBridge] QAHive не найден (pipe: {name}). Игра работает без хоста. {e.Message}");
            }
        }

        private void ReadLoop()
        {
            try
            {
                while (_running)
                {
                    string line = _reader.ReadLine();
                    // ReadLine returns null once the host closes the pipe; the loop ends and
                    // nothing reconnects.
                    if (line == null) break;
                    if (line.Length == 0) continue;

                    string t = "";
                    try
                    {
                        // If the line cannot be parsed, t stays empty, yet the raw line is still
                        // queued.
                        t = JsonUtility.FromJson<TypeProbe>(line).type;
                    }
                    catch { }
                    _incoming.Enqueue(new BotCommand { type = t, rawJson = line });
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning($"[BotBridge] Чтение прервано: {e.Message}");
            }
        }

        // ---------- завершение ----------

        private void Disconnect()
        {
            // Makes repeated calls do nothing once the pipe has been released.
            if (!_running && _pipe == null) return;
            _running = false;
            try { _reader?.Dispose(); } catch { }
            try { _writer?.Dispose(); } catch { }
            try { _pipe?.Dispose(); } catch { }
            _pipe = null;
        }

        private static string JsonString(string s)
        {
            // Escapes only the quote, the backslash, \n, \r and \t; for example, a"b becomes
            // "a\"b".
            var sb = new StringBuilder(s.Length + 2);
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default: sb.Append(c); break;
                }
            }
            sb.Append('"');
            return sb.ToString();
        }

        /// <summary>
        /// Reads only the type key; JsonUtility skips all other keys in the line.
        /// </summary>
        [Serializable]
        private class TypeProbe { public string type; }
    }
}
