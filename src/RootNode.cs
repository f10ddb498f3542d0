/*
 * Page-level tree node that scans its HTML for .torrent links and starts one background RootWorker
 * thread per link. Workers return result nodes through dAddNode via Control.Invoke, so the tree
 * changes on the UI thread; dAddDictionaryNode likewise adds a DictionaryNode under a given
 * parent.
 */
using System.Windows.Forms;
using System.Threading;
using System.Text.RegularExpressions;
namespace TorrentHound
{
	/// <summary>
	/// base class for tree nodes.
	/// </summary>
	public class RootNode:TreeNode
	{
		//torrent detecting regex
		Regex torrentAdresses;
		MatchCollection torrentMatch;
		public TreeView topView;
		string BodyString;
		public delegate void DelegateAddNode(TreeNode n);
		public DelegateAddNode dAddNode;
		public delegate void DelegateAddDictionaryNode(DictionaryNode n,TreeNode present);
		public DelegateAddDictionaryNode dAddDictionaryNode;
		public RootNode(string s, string body,TreeView topView):base(s)
		{
			BodyString = body;
			this.topView = topView;
		}
		public void parseHtmlToNodes()
		{
			dAddDictionaryNode = new DelegateAddDictionaryNode(addDictionaryNodes);
			dAddNode = new DelegateAddNode(addNodes);
			// Captures an http URL after href=, optional quotes and spaces, up to the nearest
			// .torrent; the lookbehind rejects a candidate when 'cache' appears earlier on the
			// same line.
			torrentAdresses = new Regex(@"href\s*\x3d\s*\x22*\s*(?<uRL>http.*?(?<!cache.*?)\x2etorrent)");
			torrentMatch = torrentAdresses.Matches(BodyString);
			// One worker and one background thread per match; a failure starting one is ignored
			// and the rest still start.
			RootWorker[] worker  =new RootWorker[torrentMatch.Count];
			Thread[] matchthread = new Thread[torrentMatch.Count];
			for (int i = 0 ;i < torrentMatch.Count; i++)
			{
				try
				{
					string uri = torrentMatch[i].Groups["uRL"].Value;
					worker[i]= new RootWorker(uri,this,topView);
					matchthread[i] = new Thread(new ThreadStart(worker[i].doWork));
					matchthread[i].IsBackground = true;
					matchthread[i].Start();
				}
			
				catch {;}
			}
		}
		private void addNodes(TreeNode n)
		{
			this.Nodes.Add(n);
		}
		private void addDictionaryNodes(DictionaryNode n,TreeNode present)
		{
			present.Nodes.Add(n);
		}
	}
}
