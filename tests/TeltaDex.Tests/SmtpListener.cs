using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TeltaDex.Tests
{
    /// <summary>
    /// A small SMTP server on 127.0.0.1 at the SmtpPort of the tests' App.config, where the program's mail goes.
    /// It keeps each mail's raw text and stops by itself after the given time, or when disposed.
    /// </summary>
    internal sealed class SmtpListener : IDisposable
    {
        readonly BlockingCollection<string> _mails = new BlockingCollection<string>();
        readonly TcpListener _listener;
        readonly DateTime _end;

        public SmtpListener(int seconds = 60)
        {
            _end = DateTime.Now.AddSeconds(seconds);
            var port = int.Parse(ConfigurationManager.AppSettings["SmtpPort"]);
            // Another test run on this machine may hold the port for a while.
            while (true)
            {
                try
                {
                    _listener = new TcpListener(IPAddress.Loopback, port);
                    _listener.Start();
                    break;
                }
                catch (SocketException)
                {
                    if (DateTime.Now > _end) throw;
                    Thread.Sleep(200);
                }
            }
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The first mail received whose raw text contains the given text.
        /// </summary>
        public string WaitFor(string text)
        {
            string mail;
            while (_mails.TryTake(out mail, Math.Max(0, (int) (_end - DateTime.Now).TotalMilliseconds)))
                if (mail.Contains(text)) return mail;
            throw new TimeoutException("No mail with " + text);
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        void Serve()
        {
            try
            {
                while (DateTime.Now < _end)
                {
                    if (!_listener.Pending()) { Thread.Sleep(20); continue; }
                    using (var client = _listener.AcceptTcpClient())
                    {
                        client.ReceiveTimeout = 10000;
                        Talk(client.GetStream());
                    }
                }
            }
            catch (Exception) { }
            _listener.Stop();
        }

        void Talk(Stream stream)
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
            writer.WriteLine("220 127.0.0.1 ready");
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var command = line.Length < 4 ? line : line.Substring(0, 4).ToUpperInvariant();
                if (command == "QUIT") { writer.WriteLine("221 bye"); return; }
                if (command != "DATA") { writer.WriteLine("250 ok"); continue; }
                writer.WriteLine("354 go on");
                var mail = new StringBuilder();
                while ((line = reader.ReadLine()) != null && line != ".")
                    mail.Append(line.StartsWith(".") ? line.Substring(1) : line).Append("\r\n");
                _mails.Add(mail.ToString());
                writer.WriteLine("250 ok");
            }
        }
    }
}
