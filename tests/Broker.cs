/*
 * Runs a mosquitto broker on a randomly chosen loopback port and drives it with the command-line
 * clients, so tests can inject messages and watch what gets published. The constructor calls
 * Start, which polls the port until it accepts TCP connections. Publish blocks until mosquitto_pub
 * exits. Subscribe returns a running mosquitto_sub, whose output Result reads once it ends. Every
 * child process starts through Run.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// Debian's mosquitto on 127.0.0.1, on a free port; mosquitto_pub and mosquitto_sub send what
    /// comes from outside and see what the driver publishes.
    /// </summary>
    public class Broker : IDisposable
    {
        /// <summary>
        /// Fixed when the object is created, so a Stop followed by Start brings the broker back on
        /// the same port.
        /// </summary>
        public readonly int Port = FreePort();
        private Process process;

        public Broker()
        {
            this.Start();
        }

        public void Start()
        {
            this.process = Run("mosquitto", "-p " + this.Port);
            // Up to 50 polls 100 ms apart, about five seconds. Start returns even if nothing is
            // listening by then.
            for (int i = 0; i < 50 && !Listening(this.Port); i++)
            {
                Thread.Sleep(100);
            }
        }

        public void Stop()
        {
            this.process.Kill();
            this.process.WaitForExit();
        }

        public void Dispose()
        {
            this.Stop();
        }

        public void Publish(string topic, string message)
        {
            // -r makes the message retained, so a client that subscribes after this call still
            // receives it.
            Run("mosquitto_pub", this.Address(topic) + " -r -m " + Quote(message)).WaitForExit();
        }

        // Waits up to 10 seconds for count messages on the topic; Result gives the last.
        public Process Subscribe(string topic, int count)
        {
            Process sub = Run("mosquitto_sub", this.Address(topic) + " -W 10 -C " + count);
            // The pause gives mosquitto_sub time to subscribe before the caller publishes; a
            // non-retained message sent sooner would be missed.
            Thread.Sleep(1000);
            return sub;
        }

        public static string Result(Process sub)
        {
            // ReadToEnd blocks until the process closes its output: after count messages or the
            // 10-second -W limit.
            string[] lines = sub.StandardOutput.ReadToEnd().Trim().Split('\n');
            return lines[lines.Length - 1];
        }

        private string Address(string topic)
        {
            return "-h 127.0.0.1 -p " + this.Port + " -t " + Quote(topic);
        }

        private static string Quote(string text)
        {
            return "\"" + text.Replace("\"", "\\\"") + "\"";
        }

        private static Process Run(string program, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo(program, arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            Process p = Process.Start(start);
            // Reading stderr into an empty handler keeps that pipe drained, so the child cannot
            // stall on a full buffer.
            p.ErrorDataReceived += (sender, e) => { };
            p.BeginErrorReadLine();
            return p;
        }

        private static int FreePort()
        {
            // Starts at a random port from 20000 to 29999 and walks upward until one has no
            // listener.
            for (int port = new Random().Next(20000, 30000); ; port++)
            {
                if (!Listening(port))
                {
                    return port;
                }
            }
        }

        private static bool Listening(int port)
        {
            try
            {
                using (TcpClient tcp = new TcpClient())
                {
                    tcp.Connect(IPAddress.Loopback, port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
