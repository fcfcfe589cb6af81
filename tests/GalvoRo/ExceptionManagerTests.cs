/*
 * Checks the exception manager's mail reports against a minimal SMTP listener on loopback.
 * ListenSmtp answers one session and returns its transcript, and NewManager points a manager at a
 * given port. One test raises a thread exception and looks for the recipient and subject in the
 * transcript. The other cancels the report from OnExceptionSending and expects OnExceptionSent not
 * to fire.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GalvoRo;
using Xunit;

namespace Oxygen.Tests.GalvoRo
{
    public class ExceptionManagerTests
    {
        /// <summary>
        /// Accepts one SMTP session on a free loopback port and returns what the client sent.
        /// </summary>
        private static Task<string> ListenSmtp(TcpListener listener)
        {
            // Runs on a pool thread so the test can raise the report while the listener waits.
            // Only one client is accepted.
            return Task.Run(() =>
            {
                StringBuilder session = new StringBuilder();
                using (TcpClient client = listener.AcceptTcpClient())
                using (StreamReader reader = new StreamReader(client.GetStream(), Encoding.ASCII))
                using (StreamWriter writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
                {
                    writer.WriteLine("220 localhost test SMTP");
                    bool data = false;
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        session.AppendLine(line);
                        // Inside DATA, every line is only recorded until the lone dot, which ends
                        // the message and is answered with 250.
                        if (data)
                        {
                            if (line == ".")
                            {
                                data = false;
                                writer.WriteLine("250 queued");
                            }
                            continue;
                        }
                        // The verb is the first word in upper case, so "MAIL FROM:<...>" and "RCPT
                        // TO:<...>" both get 250 OK, while QUIT ends the loop.
                        string verb = line.Split(' ')[0].ToUpperInvariant();
                        if (verb == "DATA")
                        {
                            data = true;
                            writer.WriteLine("354 go on");
                        }
                        else if (verb == "QUIT")
                        {
                            writer.WriteLine("221 bye");
                            break;
                        }
                        else
                            writer.WriteLine("250 OK");
                    }
                }
                return session.ToString();
            });
        }

        private static ExceptionManager NewManager(int port)
        {
            return new ExceptionManager
            {
                Recipient = "developer@localhost",
                ApplicationName = "Oxygen Tests",
                SMTPServer = "127.0.0.1",
                SMTPPort = port,
                SendAlsoIndebug = true
            };
        }

        [Fact]
        public async Task ReportReachesLocalSmtpListener()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                // The session task starts before the report, so the listener is already accepting
                // when the manager connects.
                Task<string> session = ListenSmtp(listener);
                ExceptionManager manager = NewManager(((IPEndPoint)listener.LocalEndpoint).Port);
                bool? sent = null;
                Exception arrived = null;
                manager.OnExceptionReceived += e => arrived = e;
                manager.OnExceptionSent += (e, result) => sent = result;

                InvalidOperationException boom = new InvalidOperationException("fader boom");
                manager.ThreadExceptionDelegate(this, new ThreadExceptionEventArgs(boom));

                // Both are checked straight after the call, so both events must have fired before
                // ThreadExceptionDelegate returned.
                Assert.Same(boom, arrived);
                Assert.True(sent);
                // WhenAny with a 10 s delay fails the test instead of waiting forever if the
                // session never ends.
                Assert.Same(session, await Task.WhenAny(session, Task.Delay(10000)));
                string text = await session;
                Assert.Contains("RCPT TO:<developer@localhost>", text);
                Assert.Contains("Subject: Oxygen Tests exception: fader boom", text);
            }
            finally
            {
                // Stopping in finally frees the port even when an assertion fails.
                listener.Stop();
            }
        }

        [Fact]
        public void CancelledReportIsNotSent()
        {
            // No listener is started here. The sending handler cancels every report, and the test
            // expects OnExceptionSent never to be raised.
            ExceptionManager manager = NewManager(1);
            bool sentRaised = false;
            manager.OnExceptionSending += (sender, arg) => arg.Cancel = true;
            manager.OnExceptionSent += (e, result) => sentRaised = true;

            manager.DomainExceptionDelegate(this, new UnhandledExceptionEventArgs(new Exception("ignored"), false));

            Assert.False(sentRaised);
        }
    }
}
