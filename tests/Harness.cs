using System;
using System.Collections.Generic;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The program started as the example starts it, in a fresh persistent data folder, driven by
    /// the example's commands. Dialog answers are queued in <see cref="Answers"/>.
    /// </summary>
    public sealed class App : IDisposable
    {
        readonly TextWriter _console = Console.Out;
        readonly StringWriter _out = new StringWriter();
        readonly Host _host;
        int _read;

        public readonly string Data = Path.Combine(Path.GetTempPath(), "rentara-test-" + Guid.NewGuid().ToString("N"));
        public readonly Queue<string> Answers = new Queue<string>();

        /// <summary>Starts the program; <paramref name="prepare"/> may first put files in the persistent data folder.</summary>
        public App(string screen = "montage", Action<string> prepare = null)
        {
            Directory.CreateDirectory(Data);
            prepare?.Invoke(Data);
            Console.SetOut(_out);
            _host = new Host(new QueueReader(Answers), _out);
            _host.Start(screen, Data);
        }

        /// <summary>Runs the commands and returns what they printed.</summary>
        public string Run(params string[] commands)
        {
            foreach (var c in commands) Assert.True(_host.Execute(c), c);
            return Output();
        }

        public bool Execute(string command) => _host.Execute(command);

        /// <summary>What was printed since the last call.</summary>
        public string Output()
        {
            string all = _out.ToString(), text = all.Substring(_read);
            _read = all.Length;
            return text;
        }

        public static T Find<T>(string name) where T : Component
        {
            foreach (var go in EngineHost.AllObjects())
            {
                if (go.name == name && go.GetComponent<T>() is T c) return c;
            }
            throw new InvalidOperationException($"no {typeof(T).Name} named {name}");
        }

        public void Dispose()
        {
            EngineHost.Reset();
            Console.SetOut(_console);
            if (Directory.Exists(Data)) Directory.Delete(Data, true);
        }

        sealed class QueueReader : TextReader
        {
            readonly Queue<string> _lines;

            public QueueReader(Queue<string> lines) { _lines = lines; }

            public override string ReadLine() => _lines.Count > 0 ? _lines.Dequeue() : null;
        }
    }
}
