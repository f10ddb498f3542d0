using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using NUnit.Framework;

namespace TorrentHound.Tests
{
	/// <summary>
	/// The jobs that go through the web, played by the stand-in server of stubs/web behind the proxy setting.
	/// </summary>
	[TestFixture]
	public class WebJobTests : FormTest
	{
		/// <summary>
		/// The address that a search for a word puts in the URL box: this prefix plus the word.
		/// </summary>
		const string SearchURL = "http://www.google.com/search?as_filetype=torrent&q=";
		const string SitePage = "http://torrents.example/text/html/hound-page.torrent";
		/// <summary>
		/// Node texts expected from the "hound" search; tests compare them as a set, since nodes
		/// arrive as background work finishes.
		/// </summary>
		static readonly string[] HoundNodes = { "Torrent", "Torrent", "Torrent", "Torrent as text", "Webpage", "Unknown", "corrupted" };
		static readonly string[] SitePageNodes = { "Torrent", "Torrent as text", "Torrent as text", "invalid" };
		Process web;

		[TestFixtureSetUp]
		public void StartTheWeb()
		{
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("\"{0}\" {1} \"{2}\"", Path.Combine(Root, "bin/WebStandIn.exe"), port, Path.Combine(Root, "stubs/web/site")));
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			web = Process.Start(start);
			// Keeps reading the redirected output, so the server's per-request log cannot fill the
			// pipe and stall it.
			web.BeginOutputReadLine();
			// The server starts asynchronously; WaitFor retries a TCP connect until it succeeds,
			// failing the fixture after 30 seconds.
			WaitFor(delegate
			{
				try
				{
					new TcpClient("127.0.0.1", port).Close();
					return true;
				}
				catch (SocketException)
				{
					return false;
				}
			});
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
		}

		[TestFixtureTearDown]
		public void StopTheWeb()
		{
			web.Kill();
		}

		string URLBox
		{
			get { return Field<TextBox>(form, "uRLLocaterBox").Text; }
		}

		string Tip
		{
			get { return Field<ToolTip>(form, "toolTip1").GetToolTip(Tree); }
		}

		/// <summary>
		/// Returns the first FileNode under the page that matches; throwing when none does makes a
		/// missing node fail the test.
		/// </summary>
		static FileNode Find(TreeNode page, Predicate<FileNode> match)
		{
			foreach (TreeNode node in page.Nodes)
			{
				if (node is FileNode && match((FileNode)node))
				{
					return (FileNode)node;
				}
			}
			throw new ArgumentException("no such node");
		}

		static FileNode WithText(TreeNode page, string text)
		{
			return Find(page, delegate(FileNode node) { return node.Text == text; });
		}

		/// <summary>
		/// tipsText holds the torrent's name, such as "hound-set" for the multi-file torrent.
		/// </summary>
		static FileNode Named(TreeNode page, string name)
		{
			return Find(page, delegate(FileNode node) { return node.tipsText == name; });
		}

		/// <summary>Clicks the node (the handlers find it by the point kept on mouse-up) and picks the menu item.</summary>
		List<string> Menu(TreeNode node, string item)
		{
			Mouse("TreeView1MouseUp", node);
			// The menu handler is called with a null sender; Messages closes each box it shows, so
			// a modal box cannot block the test.
			return Messages(delegate { Call(item, null, EventArgs.Empty); });
		}

		[Test]
		public void TorrentSearchByEnterAndByButton()
		{
			Enter("searchBox", "hound");
			// Seven nodes: Discovered also waits until every torrent among them is decoded.
			TreeNode page = Discovered(HoundNodes.Length);
			Assert.That(URLBox, Is.EqualTo(SearchURL + "hound"));
			Assert.That(form.Text, Is.EqualTo("hound - Search"));
			Assert.That(Pane.DocumentInnerHTML, Is.StringContaining("http://torrents.example/text/plain/hound-set.torrent"));
			Assert.That(Texts(page), Is.EquivalentTo(HoundNodes));
			Assert.That(Texts(Named(page, "hound-disk.iso").Nodes[0]), Is.EqualTo(new string[] { "announce", "info" }));

			// Second search by button: Discovered now watches the newest page node, and only one
			// site file name holds "disk".
			Field<TextBox>(form, "searchBox").Text = "disk";
			Click("searchButton");
			Assert.That(URLBox, Is.EqualTo(SearchURL + "disk"));
			Assert.That(Texts(Discovered(1)), Is.EqualTo(new string[] { "Torrent" }));
		}

		[Test]
		public void GoToURLByEnterAndByButton()
		{
			Enter("uRLLocaterBox", SitePage);
			Assert.That(form.Text, Is.EqualTo("Hound downloads"));
			TreeNode page = Discovered(SitePageNodes.Length);
			Assert.That(Texts(page), Is.EquivalentTo(SitePageNodes));
			// a download script sends the torrent in chunks, with no Content-Length
			Assert.That(Find(page, delegate(FileNode node) { return node.uri.Contains("/download?"); }).torrentLength, Is.EqualTo(SiteFile("text/plain/hound-set.torrent").Length));
			// Reloading the same address appends a second page node instead of replacing the
			// first.
			Click("uRLButton");
			Assert.That(Tree.Nodes.Count, Is.EqualTo(2));
			Assert.That(Texts(Discovered(SitePageNodes.Length)), Is.EquivalentTo(SitePageNodes));
		}

		[Test]
		public void BackAndForwardMoveThroughThePagesVisited()
		{
			Enter("uRLLocaterBox", SitePage);
			Discovered(SitePageNodes.Length);
			Enter("searchBox", "disk");
			Discovered(1);
			// Back returns to the site page and loads it again; forward then returns to the
			// search.
			Click("backwordButton");
			Assert.That(URLBox, Is.EqualTo(SitePage));
			Assert.That(Texts(Discovered(SitePageNodes.Length)), Is.EquivalentTo(SitePageNodes));
			Click("forwardButton");
			Assert.That(URLBox, Is.EqualTo(SearchURL + "disk"));
			Discovered(1);
		}

		[Test]
		public void TooltipsShowNameAndSizeOrTheURL()
		{
			Enter("searchBox", "hound");
			TreeNode page = Discovered(HoundNodes.Length);
			Mouse("TreeView1MouseMove", WithText(page, "Torrent as text"));
			// Name on the first line, then size: the 2501000 bytes of hound-set show as 2501 kB.
			Assert.That(Tip, Is.EqualTo("hound-set\n2501 kB"));
			Mouse("TreeView1MouseMove", WithText(page, "Webpage"));
			Assert.That(Tip, Is.StringStarting(SitePage));
		}

		[Test]
		public void ScrapeCountsTheSwarmOfTheTorrentThatTheProgramHashed()
		{
			// Hashes the info dictionary the same way the program does, so the announces below
			// fill the swarm the program will scrape.
			byte[] infoHash = new SHA1Managed().ComputeHash(InfoDictionary(SiteFile("application/x-bittorrent/hound-disk.torrent")));
			foreach (string peer in new string[] { "peer_id=seed&left=0", "peer_id=leecher&left=1000" })
			{
				// One seed (left=0) and one leecher; UrlEncode escapes the raw hash bytes, which
				// the server reads back one char a byte.
				WebRequest.Create("http://tracker.example/announce?info_hash=" + HttpUtility.UrlEncode(infoHash) + "&" + peer).GetResponse().Close();
			}
			Enter("searchBox", "disk");
			FileNode node = (FileNode)Discovered(1).Nodes[0];
			Menu(node, "ScrapItem2Click");
			// The scrape runs in the background; leaches is filled in when the answer is in.
			WaitFor(delegate { return node.leaches.Length > 0; });
			Assert.That(node.Text, Is.EqualTo("responded"));
			Assert.That(node.Nodes[1].Text, Is.EqualTo("scrape"));
			Mouse("TreeView1MouseMove", node);
			// Seeds 1 and Leaches 1 follow from the scrape counts: complete 1, incomplete two
			// peers minus one seed.
			Assert.That(Tip, Is.EqualTo("hound-disk.iso\n1048 kB\nSeeds: 1\nLeaches: 1"));
		}

		[Test]
		public void ScrapeWithoutSupportOrAnswerAndOfAWebpage()
		{
			Enter("searchBox", "hound");
			TreeNode page = Discovered(HoundNodes.Length);
			FileNode noSupport = Named(page, "hound-private.zip");
			FileNode gone = Named(page, "hound-old.txt");
			Menu(noSupport, "ScrapItem2Click");
			Menu(gone, "ScrapItem2Click");
			// Both scrapes run in the background, so the test waits for the two outcomes together.
			WaitFor(delegate { return noSupport.Text == "No support" && gone.Text == "Time out"; });
			// Scraping a webpage only shows a message box.
			Assert.That(Menu(WithText(page, "Webpage"), "ScrapItem2Click"), Is.EqualTo(new string[] { "Webpages cannot be scraped" }));
		}

		[Test]
		public void FileListShowsThePathsOrTheName()
		{
			Enter("searchBox", "hound");
			TreeNode page = Discovered(HoundNodes.Length);
			// A multi-file torrent lists its paths joined by spaces, as in pathBuilder; a
			// single-file torrent gives its name.
			Assert.That(Menu(WithText(page, "Torrent as text"), "FilelistItem1Click"), Is.EqualTo(new string[] { " notes.txt hound.mkv " }));
			Assert.That(Menu(Named(page, "hound-disk.iso"), "FilelistItem1Click"), Is.EqualTo(new string[] { "hound-disk.iso" }));
			Assert.That(Menu(WithText(page, "Webpage"), "FilelistItem1Click"), Is.EqualTo(new string[] { "WebPages dont have file lists" }));
		}

		[Test]
		public void OpenSavesATorrentAsTextAndDoubleClickOpensAWebpage()
		{
			Enter("searchBox", "hound");
			TreeNode page = Discovered(HoundNodes.Length);
			// Deleted first so the assertion below reads the file this run writes.
			string saved = Path.Combine(Directory.GetCurrentDirectory(), "torrents/hound-set.torrent");
			if (File.Exists(saved))
			{
				File.Delete(saved);
			}
			try
			{
				Menu(WithText(page, "Torrent as text"), "OpenItem1Click");
			}
			catch (Win32Exception)
			{
				// the saved file is handed to the host's torrent client; Mono may have no program to open it with
			}
			Assert.That(File.ReadAllBytes(saved), Is.EqualTo(SiteFile("text/plain/hound-set.torrent")));

			// Mouse-up keeps the point that the double-click handler uses to find the node.
			Mouse("TreeView1MouseUp", WithText(page, "Webpage"));
			// Double-clicking a webpage node shows "opening", then loads that page into the URL
			// box and the tree.
			Assert.That(Messages(delegate { Call("TreeView1DoubleClick", null, EventArgs.Empty); }), Is.EqualTo(new string[] { "opening" }));
			Assert.That(URLBox, Is.EqualTo(SitePage));
			Assert.That(Texts(Discovered(SitePageNodes.Length)), Is.EquivalentTo(SitePageNodes));
		}

		[Test]
		public void OnlyHttpLinksToTorrentsThatAreNoCacheLinksBecomeNodes()
		{
			RootNode page = new RootNode("page", "<a href=\"http://torrents.example/lost.torrent\">lost</a>\n"
				+ "<a href=\"http://webcache.example/search?q=cache:torrents.example/hound-set.torrent\">cached</a>\n"
				+ "<a href=\"ftp://torrents.example/hound-set.torrent\">by ftp</a>", Tree);
			Tree.Nodes.Add(page);
			page.parseHtmlToNodes();
			MatchCollection links = Field<MatchCollection>(page, "torrentMatch");
			// Of the three links only the http link to a .torrent file, not through a cache
			// search, is matched.
			Assert.That(links.Count, Is.EqualTo(1));
			Assert.That(links[0].Groups["uRL"].Value, Is.EqualTo("http://torrents.example/lost.torrent"));
			// Waits until that single match has become the page's one node.
			WaitFor(delegate { return page.Nodes.Count == 1; });
		}
	}
}
