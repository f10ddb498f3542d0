/// <summary>
/// each look for torrents in seperate threads.
/// </summary>
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.IO;
using System.Net;

namespace TorrentHound
{
	/// <summary>
	/// thread helper class
	/// </summary>
	public class RootWorker
	{
		private string uri;
		public RootNode r;
		public FileNode torrentNode;
		public System.Windows.Forms.TreeView view;
		public RootWorker(string uri,RootNode r,System.Windows.Forms.TreeView view)
		{
			this.view = view;
			this.uri = uri;
			this.r = r;
		}
/// <summary>
/// Composes a torrent node and delegates it to the base RootNode for Node Insertion
/// into the treeView.End off the node linkup chain.
/// </summary>
		public void doWork()
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest) HttpWebRequest.Create(uri);
				// Timeout is in milliseconds, so 150000 allows 150 seconds for the response.
				request.Timeout = 150000;
				request.UserAgent = "Torrent Houmd";
				HttpWebResponse response =(HttpWebResponse) request.GetResponse();
				Stream file = response.GetResponseStream();
				//	(.torrent)=application/x-bittorrent
				//		(text)=text/plain
				BinaryReader memReader = new BinaryReader(file);
				long l = response.ContentLength;
				this.torrentNode = new FileNode("file",ref r);
				// The Content-Type decides the node kind: text/html becomes a webpage node,
				// text/plain stores the bytes, application/x-bittorrent keeps the live stream, and
				// anything else is unknown.
				if (response.ContentType.StartsWith("text/html"))
				{
					this.torrentNode.ftype = (int)FileNode.FileType.html;
					this.torrentNode.Text = "Webpage";
					this.torrentNode.BackColor = Color.LightGoldenrodYellow;
					this.torrentNode.ForeColor = Color.DarkBlue;
				}
				else if(response.ContentType.StartsWith("text/plain"))
				{
					this.torrentNode.ftype = (int)FileNode.FileType.text;
					this.torrentNode.Text = "Torrent as text";
					// ContentLength is -1 when the server sends none; the whole body is then
					// buffered in memory to learn its length, e.g. 4,321 bytes gives l = 4321.
					if (l < 0)
					{
						MemoryStream whole = new MemoryStream();
						file.CopyTo(whole);
						l = whole.Length;
						whole.Position = 0;
						memReader = new BinaryReader(whole);
					}
					byte[] filebytes = new byte[(int)l];
					int read = 0;
					// Read may return fewer bytes than asked, so this loops until l bytes arrive
					// or the stream ends.
					while (read < (int)l)
					{
						int count = memReader.Read(filebytes,read,(int)l - read);
						if (count <= 0)
						{
							break;
						}
						read += count;
					}
					this.torrentNode.torrentStream = new MemoryStream(filebytes,0,(int)l);
					// Two streams over the same array, each with its own position, so saving the
					// file does not move torrentStream.
					this.torrentNode.torrentSaveStream = new MemoryStream(filebytes,0,(int)l);
					this.torrentNode.torrentLength = (int)l;
					this.torrentNode.BackColor = Color.FromArgb(240,240,255);
					this.torrentNode.ForeColor = Color.DarkBlue;
				}
				else if(response.ContentType.StartsWith("application/x-bittorrent"))
				{
					this.torrentNode.ftype = (int)FileNode.FileType.torrent;
					this.torrentNode.Text = "Torrent";
					// Wraps the live response stream, so the response is closed only after
					// fillTree has run.
					this.torrentNode.torrentStream2 = new BufferedStream(file);
					this.torrentNode.BackColor = Color.FromArgb(240,240,255);
					this.torrentNode.ForeColor = Color.DarkBlue;
				}
				else
				{
					this.torrentNode.ftype = (int)FileNode.FileType.unknown;
					this.torrentNode.Text = "Unknown";
				}
				this.torrentNode.fileStringLength = response.ContentLength;
				this.torrentNode.uri = uri;
				/* Need to delegate because TreeView is an outsider that needs access to the root node.
				 */
				r.TreeView.Invoke(r.dAddNode,new Object[]{torrentNode});
				this.torrentNode.fillTree();
				memReader.Close();
				response.Close();
			}
			catch
			{
				// Any failure, such as a timeout or an HTTP error status, adds an 'invalid' node
				// under the page root instead.
				TreeNode n = new TreeNode("invalid");
				r.TreeView.Invoke(r.dAddNode,new Object[]{n});

			}
		}
	}
}
