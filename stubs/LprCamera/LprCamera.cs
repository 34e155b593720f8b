// Stand-in for the LPR camera (a device): a small HTTP server on 127.0.0.1 answering what RalneNo asks.
// The picture shows the plate the user sets; the plate also stands in the JPEG's comment segment,
// where the ANPR stand-in reads it. Commands on standard input:
//   plate <text>   the plate in front of the camera (empty: no car)
//   gpin 0|1       state of the camera's input (loop or barrier)
// Each output switch of the camera is printed as "gpout <n>".
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;

namespace Ralneno.Stubs
{
    public static class LprCamera
    {
        static string plate = "";
        static string gpin = "0";

        public static void Main(string[] args)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + (args.Length > 0 ? args[0] : "8081") + "/");
            if (args.Length > 1) plate = args[1];
            listener.Start();
            listener.BeginGetContext(OnRequest, listener);
            Console.WriteLine("camera ready at {0}", string.Join(" ", listener.Prefixes));

            for (string line; (line = Console.ReadLine()) != null;)
            {
                if (line.StartsWith("plate")) plate = line.Substring(5).Trim();
                else if (line.StartsWith("gpin")) gpin = line.Substring(4).Trim();
                Console.WriteLine("plate={0} gpin={1}", plate, gpin);
            }
            listener.Stop();
        }

        static void OnRequest(IAsyncResult ar)
        {
            var listener = (HttpListener)ar.AsyncState;
            HttpListenerContext ctx;
            try { ctx = listener.EndGetContext(ar); } catch (Exception) { return; }
            listener.BeginGetContext(OnRequest, listener);

            string url = ctx.Request.RawUrl;
            byte[] body;
            if (url.StartsWith("/scapture"))
            {
                body = Picture(plate);
                ctx.Response.ContentType = "image/jpeg";
            }
            else if (url.Contains("getgpin"))
                body = Encoding.ASCII.GetBytes("gpin=" + gpin + "\r\n");
            else if (url.Contains("gpout="))
            {
                Console.WriteLine("gpout " + ctx.Request.QueryString["gpout"]);
                body = Encoding.ASCII.GetBytes("ecode=0\r\n");
            }
            else if (url.Contains("gettarget"))
                body = Encoding.ASCII.GetBytes("ecode=0\r\ntarget=128\r\n");
            else if (url.Contains("getfilter"))
                body = Encoding.ASCII.GetBytes("ecode=0\r\nfilter=1\r\n");
            else
            {
                Console.WriteLine("command " + url);
                body = Encoding.ASCII.GetBytes("ecode=0\r\n");
            }
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        /// <summary>A 640x480 picture with the plate drawn, the plate also as JPEG comment.</summary>
        public static byte[] Picture(string text)
        {
            var ms = new MemoryStream();
            using (var bmp = new Bitmap(640, 480))
            using (var g = Graphics.FromImage(bmp))
            {
                for (int y = 0; y < 480; y += 8)
                    g.FillRectangle(new SolidBrush(Color.FromArgb(y / 2, 90, 255 - y / 2)), 0, y, 640, 8);
                g.DrawString(DateTime.Now.ToString("HH:mm:ss.fff"), new Font(FontFamily.GenericSansSerif, 14), Brushes.White, 10, 10);
                if (text != "")
                {
                    g.FillRectangle(Brushes.White, 220, 300, 200, 44);
                    g.DrawString(text, new Font(FontFamily.GenericSansSerif, 22, FontStyle.Bold), Brushes.Black, 226, 304);
                }
                bmp.Save(ms, ImageFormat.Jpeg);
            }
            byte[] jpeg = ms.ToArray();
            byte[] comment = Encoding.UTF8.GetBytes("PLATE:" + text);
            var result = new MemoryStream();
            result.Write(jpeg, 0, 2);
            result.WriteByte(0xFF);
            result.WriteByte(0xFE);
            result.WriteByte((byte)((comment.Length + 2) >> 8));
            result.WriteByte((byte)(comment.Length + 2));
            result.Write(comment, 0, comment.Length);
            result.Write(jpeg, 2, jpeg.Length - 2);
            return result.ToArray();
        }
    }
}
