// Stands in for the game's web server: an HttpListener on loopback answering GET requests from GameData.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace GameServer
{
	public sealed class Server : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly Task loop;

		public GameData Data { get; }
		public int Port { get; }
		public string Url => "http://127.0.0.1:" + Port;
		public Action<string> Log;

		Server(int port, GameData data)
		{
			Port = port;
			Data = data;
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			loop = Task.Run(Serve);
		}

		public static Server Start(int port) => new Server(port, GameData.Load());

		public static Server Start(int port, GameData data) => new Server(port, data ?? new GameData());

		public static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		async Task Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Handle(ctx));
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			try
			{
				string target = ctx.Request.Url.PathAndQuery;
				Reply reply = ctx.Request.HttpMethod == "GET"
					? Data.Answer(target, DateTime.UtcNow)
					: Reply.Of("Method Not Allowed", status: 405);
				Log?.Invoke(ctx.Request.HttpMethod + " " + target + " -> " + reply.Status);
				ctx.Response.StatusCode = reply.Status;
				ctx.Response.ContentType = reply.ContentType;
				ctx.Response.ContentLength64 = reply.Body.Length;
				ctx.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
				ctx.Response.Close();
			}
			catch (Exception e)
			{
				Log?.Invoke("error: " + e.Message);
				try { ctx.Response.Abort(); } catch (Exception) { }
			}
		}

		public void Stop()
		{
			if (!listener.IsListening) return;
			listener.Stop();
			listener.Close();
			try { loop.Wait(2000); } catch (Exception) { }
		}

		public void Dispose() => Stop();
	}
}
