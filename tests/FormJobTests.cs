/*
 * Covers the MainForm jobs that need no web: the welcome and help pages in the HTML pane, clearing
 * the tree, and decoding torrent bytes into a file node's subtree. Each test gets a freshly shown
 * form from FormTest. Decode builds the page and file nodes by hand and reads the torrent from
 * memory, so nothing is fetched.
 */
using System.IO;
using NUnit.Framework;

namespace TorrentHound.Tests
{
	[TestFixture]
	public class FormJobTests : FormTest
	{
		[Test]
		public void StartShowsTheWelcomePage()
		{
			Assert.That(Pane.Visible);
			Assert.That(Pane.DocumentInnerHTML, Is.StringContaining("<h2>Wellcome to Torrent Hound</h2>"));
		}

		[Test]
		public void HelpShowsTheHelpPage()
		{
			Click("helpButton");
			Assert.That(Pane.DocumentInnerHTML, Is.EqualTo(HtmlText.helpText));
		}

		[Test]
		public void ClearTreeEmptiesTheTree()
		{
			Tree.Nodes.Add("page");
			Click("clearTreeButton");
			Assert.That(Tree.Nodes.Count, Is.EqualTo(0));
		}

		/// <summary>
		/// Adds a page node parsed from empty HTML, puts a text-type FileNode under it holding the
		/// torrent bytes in torrentStream, then lets fillTree decode them into the node's subtree.
		/// </summary>
		FileNode Decode(byte[] torrent)
		{
			RootNode page = new RootNode("page", "", Tree);
			Tree.Nodes.Add(page);
			page.parseHtmlToNodes();
			FileNode node = new FileNode("file", ref page);
			page.Nodes.Add(node);
			node.ftype = (int)FileNode.FileType.text;
			node.torrentStream = new MemoryStream(torrent);
			node.fillTree();
			return node;
		}

		[Test]
		public void DecodesAMultiFileTorrentIntoItsSubtree()
		{
			byte[] torrent = SiteFile("text/plain/hound-set.torrent");
			FileNode node = Decode(torrent);

			Assert.That(node.Nodes[0].Text, Is.EqualTo("Meta"));
			Assert.That(Texts(node.Nodes[0]), Is.EqualTo(new string[] { "announce", "info" }));
			Assert.That(node.Nodes[0].Nodes[0].Nodes[0].Text, Is.EqualTo("http://tracker.example/announce"));
			Assert.That(Texts(node.Nodes[0].Nodes[1].Nodes[0]), Is.EqualTo(new string[] { "files", "name", "piece length", "pieces" }));
			Assert.That(node.Nodes[0].Nodes[1].Nodes[0].Nodes[3].Nodes[0].Text, Is.EqualTo("hash"));
			Assert.That(node.tipsText, Is.EqualTo("hound-set"));
			// The 2501000 total of this torrent is what the web tests' tooltip shows as 2501 kB.
			Assert.That(node.length, Is.EqualTo(2501000));
			Assert.That(node.pathBuilder.ToString(), Is.EqualTo(" notes.txt hound.mkv "));
			// InfoDictionary cuts out the bencoded info dictionary, the bytes that are hashed for
			// the tracker's info_hash.
			Assert.That(node.infoArray, Is.EqualTo(InfoDictionary(torrent)));
		}

		[Test]
		public void ATruncatedTorrentIsCorrupted()
		{
			FileNode node = Decode(SiteFile("text/plain/hound-broken.torrent"));
			Assert.That(node.Text, Is.EqualTo("corrupted"));
			Assert.That(node.ftype, Is.EqualTo((int)FileNode.FileType.corrupt));
		}
	}
}
