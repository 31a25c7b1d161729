// Stand-in for the app's content server, which can't be had: serves the files of a folder over
// HTTP GET on 127.0.0.1. Every POST, whatever its path, stands in for the activation (licence)
// server and is answered with the refusal; files are served to GET alone.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace ContentServer
{
    public sealed class Server : IDisposable
    {
        /// <summary>The answer that DataPool.RemoteAuthentication maps to a refusal.</summary>
        public const string Refusal = "请购买激活码!";

        readonly HttpListener mListener = new HttpListener();
        readonly string mRoot;

        public string Url { get; }

        public Server(string root, int port)
        {
            mRoot = Path.GetFullPath(root);
            Url = "http://127.0.0.1:" + port + "/";
            mListener.Prefixes.Add(Url);
            mListener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = mListener.GetContext(); }
                catch (Exception) { return; }
                new Thread(() => Answer(ctx)) { IsBackground = true }.Start();
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            var response = ctx.Response;
            try
            {
                string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/');
                Console.WriteLine("[content-server] " + ctx.Request.HttpMethod + " /" + path + ctx.Request.Url.Query);
                if (ctx.Request.HttpMethod == "POST")
                {
                    Send(response, Encoding.UTF8.GetBytes(Refusal));
                    return;
                }
                string file = Path.GetFullPath(Path.Combine(mRoot, path));
                if (ctx.Request.HttpMethod != "GET" || !file.StartsWith(mRoot + Path.DirectorySeparatorChar) || !File.Exists(file))
                {
                    response.StatusCode = 404;
                    response.Close();
                    return;
                }
                Send(response, File.ReadAllBytes(file));
            }
            catch (Exception ex)
            {
                Console.WriteLine("[content-server] " + ex.Message);
                response.Abort();
            }
        }

        /// <summary>Sends the body in 256-byte pieces 50 ms apart, so a download lasts several frames.</summary>
        static void Send(HttpListenerResponse response, byte[] body)
        {
            response.ContentLength64 = body.Length;
            for (int i = 0; i < body.Length; i += 256)
            {
                if (i > 0) Thread.Sleep(50);
                response.OutputStream.Write(body, i, Math.Min(256, body.Length - i));
            }
            response.Close();
        }

        public void Dispose()
        {
            mListener.Stop();
            mListener.Close();
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: content-server PORT [FOLDER]");
                return 2;
            }
            string root = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "www");
            using (var server = new Server(root, port))
            {
                Console.WriteLine("serving " + root + " at " + server.Url + " (Ctrl+C to stop)");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
