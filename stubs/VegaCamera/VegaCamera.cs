// Stand-in for a Tattile VEGA camera (a device), speaking the framing of the ntcp stand-in (stubs/ntcp):
// commands on its port (inputs, outputs, no-op), also as UDP broadcasts to that port, streams (live JPEG, diagnostic,
// semaphore, video archive) on connections of their own, and plate events pushed to the service's receiver.
//   VegaCamera.exe [ip:port of the camera, 127.0.0.1:31000] [ip:port of the receiver, 127.0.0.1:32000]
// Commands on standard input:
//   plate <text> [GOAWAY|APPROACH]   a vehicle read: the event goes to the receiver
//   in <n> 0|1                       state of input n (0 = loop, 1 = barrier)
// Each output switch is printed as "output <n> on|off".
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ntcpsdk.NET;

namespace Ralneno.Stubs
{
    public static class VegaCamera
    {
        static int inputs, outputs;
        static string site;

        public static void Main(string[] args)
        {
            var camera = Endpoint(args.Length > 0 ? args[0] : "127.0.0.1:31000");
            var receiver = Endpoint(args.Length > 1 ? args[1] : "127.0.0.1:32000");
            site = camera.Address.ToString();
            var listener = new TcpListener(camera);
            listener.Start();
            new Thread(() => { while (true) { var c = listener.AcceptTcpClient(); new Thread(() => Serve(c)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
            var udp = new UdpClient(new IPEndPoint(IPAddress.Any, camera.Port));   // broadcasts reach only a socket bound to any address
            new Thread(() => ServeBroadcasts(udp)) { IsBackground = true }.Start();
            Console.WriteLine("VEGA camera ready at {0}", camera);

            for (string line; (line = Console.ReadLine()) != null;)
            {
                string[] w = line.Split(' ');
                if (w[0] == "plate" && w.Length > 1)
                {
                    bool dir = w[w.Length - 1] == "GOAWAY" || w[w.Length - 1] == "APPROACH";
                    SendEvent(receiver, string.Join(" ", w, 1, w.Length - (dir ? 2 : 1)), dir ? w[w.Length - 1] : "UNDEFINED");
                }
                else if (w[0] == "in" && w.Length == 3)
                    inputs = w[2] == "1" ? inputs | 1 << int.Parse(w[1]) : inputs & ~(1 << int.Parse(w[1]));
                Console.WriteLine("inputs={0}", inputs);
            }
        }

        static IPEndPoint Endpoint(string s)
        {
            string[] p = s.Split(':');
            return new IPEndPoint(IPAddress.Parse(p[0]), int.Parse(p[1]));
        }

        static void Serve(TcpClient client)
        {
            var stream = client.GetStream();
            var r = new BinaryReader(stream);
            var w = new BinaryWriter(stream);
            try
            {
                while (true)
                {
                    int command = r.ReadInt32(), channel = r.ReadInt32();
                    byte[] payload = r.ReadBytes(r.ReadInt32());
                    if (command == -1)
                    {
                        Stream(w, BitConverter.ToInt32(payload, 8));
                        return;
                    }
                    w.Write(Answer(command, payload));
                    w.Flush();
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally { client.Close(); }
        }

        /// <summary>Answers each command datagram (a broadcast to the camera's port) with one datagram to its sender.</summary>
        static void ServeBroadcasts(UdpClient udp)
        {
            while (true)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                var r = new BinaryReader(new MemoryStream(udp.Receive(ref from)));
                int command = r.ReadInt32(), channel = r.ReadInt32();
                byte[] answer = Answer(command, r.ReadBytes(r.ReadInt32()));
                udp.Send(answer, answer.Length, from);
            }
        }

        /// <summary>The answer to a command (camera error, length, payload), over TCP and to a broadcast alike.</summary>
        static byte[] Answer(int command, byte[] payload)
        {
            byte[] answer = null;
            int used = 0, error = 0;
            switch ((Codes.VrcCommandCode)command)
            {
                case Codes.VrcCommandCode.SC_CMD_READ_IO:
                    BufferInterface.Interpreter_SetInt32(ref answer, ref used, 2, (int)Codes.VrcDataCode.SC_DATA_CODE_DIGITAL_INPUT_NUMBER);
                    BufferInterface.Interpreter_SetInt32(ref answer, ref used, inputs, (int)Codes.VrcDataCode.SC_DATA_CODE_DIGITAL_INPUT_STATUS);
                    BufferInterface.Interpreter_SetInt32(ref answer, ref used, 2, (int)Codes.VrcDataCode.SC_DATA_CODE_DIGITAL_OUTPUT_NUMBER);
                    BufferInterface.Interpreter_SetInt32(ref answer, ref used, outputs, (int)Codes.VrcDataCode.SC_DATA_CODE_DIGITAL_OUTPUT_STATUS);
                    break;
                case Codes.VrcCommandCode.SC_CMD_OUTPUT_ON:
                case Codes.VrcCommandCode.SC_CMD_OUTPUT_OFF:
                    BufferInterface.Interpreter_GetInt32(out int output, (int)Codes.VrcDataCode.SC_DATA_CODE_DIGITAL_OUTPUT_SEL_NUMBER, payload);
                    bool on = command == (int)Codes.VrcCommandCode.SC_CMD_OUTPUT_ON;
                    outputs = on ? outputs | 1 << output : outputs & ~(1 << output);
                    Console.WriteLine("output {0} {1}", output, on ? "on" : "off");
                    break;
                case Codes.VrcCommandCode.SC_CMD_NO_OP:
                    break;
                default:
                    Console.WriteLine("command {0}", command);
                    error = 1;
                    break;
            }
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(error);
            w.Write(used);
            if (used > 0) w.Write(answer, 0, used);
            return ms.ToArray();
        }

        /// <summary>Answers a stream request, then pushes its frames until the client closes the connection.</summary>
        static void Stream(BinaryWriter w, int streamCode)
        {
            w.Write(0);
            w.Write(0);
            for (int n = 0; ; n++)
            {
                byte[] frame = null;
                int used = 0;
                switch (streamCode)
                {
                    case 25145:
                    case 25137:
                        byte[] jpeg = Jpeg("LIVE " + n);
                        byte[] image = new byte[8 + jpeg.Length];
                        BitConverter.GetBytes(320).CopyTo(image, 0);
                        BitConverter.GetBytes(240).CopyTo(image, 4);
                        jpeg.CopyTo(image, 8);
                        BufferInterface.Interpreter_SetBuffer(ref frame, ref used, image, 2000);
                        BufferInterface.Interpreter_SetDateTime(ref frame, ref used, DateTime.Now, 2001);
                        BufferInterface.Interpreter_SetInt32(ref frame, ref used, n, 2003);
                        break;
                    case 25230:
                        BufferInterface.Interpreter_SetInt32(ref frame, ref used, 1, 15300);
                        byte[] temperature = null;
                        int temperatureUsed = 0;
                        BufferInterface.Interpreter_SetInt32(ref temperature, ref temperatureUsed, 1, 15313);
                        BufferInterface.Interpreter_SetInt32(ref temperature, ref temperatureUsed, 0, 15315);
                        BufferInterface.Interpreter_SetString(ref temperature, ref temperatureUsed, "35 C", 15314, Encoding.ASCII);
                        Array.Resize(ref temperature, temperatureUsed);
                        BufferInterface.Interpreter_SetBuffer(ref frame, ref used, temperature, 15301);
                        break;
                    case 40003:
                        byte[] sem = null;
                        int semUsed = 0;
                        BufferInterface.Interpreter_SetString(ref sem, ref semUsed, "OK", 12526, Encoding.ASCII);
                        BufferInterface.Interpreter_SetString(ref sem, ref semUsed, n.ToString(), 12532, Encoding.ASCII);
                        BufferInterface.Interpreter_SetInt32(ref sem, ref semUsed, n % 2, 12527);
                        BufferInterface.Interpreter_SetInt32(ref sem, ref semUsed, 0, 12528);
                        BufferInterface.Interpreter_SetInt32(ref sem, ref semUsed, 1 - n % 2, 12529);
                        BufferInterface.Interpreter_SetDateTime(ref sem, ref semUsed, DateTime.Now, 12026);
                        Array.Resize(ref sem, semUsed);
                        BufferInterface.Interpreter_SetBuffer(ref frame, ref used, sem, 12530);
                        BufferInterface.Interpreter_SetBuffer(ref frame, ref used, sem, 12531);
                        break;
                }
                if (streamCode == 25137 && n == 3)   // an archive request ends with its last frame
                {
                    Thread.Sleep(200);
                    return;
                }
                w.Write(used);
                w.Write(frame, 0, used);
                w.Flush();
                Thread.Sleep(100);
            }
        }

        static byte[] Jpeg(string text)
        {
            var ms = new MemoryStream();
            using (var bmp = new Bitmap(320, 240))
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.DarkSlateGray);
                g.DrawString(text, new Font(FontFamily.GenericSansSerif, 20, FontStyle.Bold), Brushes.White, 20, 100);
                bmp.Save(ms, ImageFormat.Jpeg);
            }
            return ms.ToArray();
        }

        static void SendEvent(IPEndPoint receiver, string plate, string direction)
        {
            byte[] ev = null;
            int used = 0;
            BufferInterface.Interpreter_SetString(ref ev, ref used, DateTime.Now.ToString("dd/MM/yyyy"), 14000, Encoding.ASCII);
            BufferInterface.Interpreter_SetString(ref ev, ref used, DateTime.Now.ToString("HH:mm:ss"), 14001, Encoding.ASCII);
            BufferInterface.Interpreter_SetString(ref ev, ref used, plate, 14003, Encoding.ASCII);
            BufferInterface.Interpreter_SetString(ref ev, ref used, direction, 14018, Encoding.ASCII);
            BufferInterface.Interpreter_SetString(ref ev, ref used, site, 14039, Encoding.ASCII);
            BufferInterface.Interpreter_SetBuffer(ref ev, ref used, Jpeg(plate), 14020);
            try
            {
                using (var c = new TcpClient())
                {
                    c.Connect(receiver);
                    var w = new BinaryWriter(c.GetStream());
                    w.Write(used);
                    w.Write(ev, 0, used);
                    w.Flush();
                }
                Console.WriteLine("event {0} {1} sent", plate, direction);
            }
            catch (SocketException e)
            {
                Console.WriteLine("receiver not reached: " + e.Message);
            }
        }
    }
}
