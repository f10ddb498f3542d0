// Stand-in for the web that Torrent Hound talks to: the search engine, a torrent site and a
// BitTorrent tracker, none of which can be reached here. Start it on a port and run the program
// with http_proxy=http://127.0.0.1:PORT, so that every host name reaches this one server.
//   GET /search?q=WORD  a results page with a link to every file of the site whose name holds WORD
//   GET /announce?...   records the peer in the swarm of info_hash (left=0: a seed, else a leecher)
//   GET /scrape?...     the counts of the swarm of info_hash, bencoded
//   GET /download?file=F  the site file F as a download script sends it: in chunks, with no Content-Length
//   GET any other path  that file of the site folder, its Content-Type the folder it sits in
// Usage: mono WebStandIn.exe PORT SITE_FOLDER
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace WebStandIn
{
	class Server
	{
		const string SiteHost = "torrents.example";
		static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");
		static string site;
		// info_hash, one char a byte -> peer_id -> whether that peer is a seed
		static Dictionary<string, Dictionary<string, bool>> swarms = new Dictionary<string, Dictionary<string, bool>>();

		static void Main(string[] args)
		{
			site = Path.GetFullPath(args[1]);
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://*:" + args[0] + "/");
			listener.Start();
			Console.WriteLine("Web stand-in on port " + args[0] + ", site " + site);
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				try
				{
					Answer(context.Request, context.Response);
				}
				catch (Exception e)
				{
					Console.WriteLine(e);
				}
				context.Response.Close();
			}
		}

		static void Answer(HttpListenerRequest request, HttpListenerResponse response)
		{
			string path = HttpUtility.UrlDecode(request.Url.AbsolutePath);
			int start = request.RawUrl.IndexOf('?');
			NameValueCollection query = HttpUtility.ParseQueryString(start < 0 ? "" : request.RawUrl.Substring(start + 1), Latin1);
			Console.WriteLine(request.HttpMethod + " " + request.Url);
			string file = path == "/download" ? "/" + query["file"] : path;
			if (path == "/search")
			{
				Send(response, "text/html", Search(query["q"] ?? ""));
			}
			else if (path == "/announce")
			{
				Swarm(query["info_hash"])[query["peer_id"]] = query["left"] == "0";
				// This answer is fixed, with an always empty peer list whoever is in the swarm,
				// while a tracker lists the swarm's other peers.
				Send(response, "text/plain", "d8:intervali1800e5:peerslee");
			}
			else if (path == "/scrape")
			{
				Send(response, "text/plain", Scrape(query["info_hash"]));
			}
			else if (File.Exists(site + file))
			{
				response.SendChunked = file != path;
				Send(response, Path.GetDirectoryName(file).Substring(1).Replace('\\', '/'), File.ReadAllBytes(site + file));
			}
			else
			{
				response.StatusCode = 404;
				Send(response, "text/plain", "");
			}
		}

		static string Search(string word)
		{
			StringBuilder page = new StringBuilder("<html><head><title>" + HttpUtility.HtmlEncode(word) + " - Search</title></head><body>\n");
			foreach (string file in Directory.GetFiles(site, "*", SearchOption.AllDirectories))
			{
				string name = Path.GetFileName(file);
				if (name.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					page.Append("<a href=\"http://" + SiteHost + file.Substring(site.Length).Replace('\\', '/') + "\">" + name + "</a><br>\n");
				}
			}
			return page.Append("</body></html>").ToString();
		}

		static Dictionary<string, bool> Swarm(string infoHash)
		{
			if (!swarms.ContainsKey(infoHash))
			{
				swarms[infoHash] = new Dictionary<string, bool>();
			}
			return swarms[infoHash];
		}

		static string Scrape(string infoHash)
		{
			StringBuilder answer = new StringBuilder("d5:filesd");
			if (infoHash != null && swarms.ContainsKey(infoHash))
			{
				int seeds = 0;
				foreach (bool seed in swarms[infoHash].Values)
				{
					if (seed)
					{
						seeds++;
					}
				}
				// every seed that the tracker knows of has downloaded the whole torrent
				answer.Append(infoHash.Length + ":" + infoHash + "d8:completei" + seeds + "e10:downloadedi" + seeds
					+ "e10:incompletei" + (swarms[infoHash].Count - seeds) + "ee");
			}
			return answer.Append("ee").ToString();
		}

		static void Send(HttpListenerResponse response, string contentType, string body)
		{
			Send(response, contentType, Latin1.GetBytes(body));
		}

		static void Send(HttpListenerResponse response, string contentType, byte[] body)
		{
			response.ContentType = contentType;
			if (!response.SendChunked)
			{
				response.ContentLength64 = body.Length;
			}
			response.OutputStream.Write(body, 0, body.Length);
		}
	}
}
