/*
 * Main browser window: a toolbar with URL and search boxes sits above a tree view on the left and
 * an embedded HtmlControl on the right. Each completed page load copies its URL into the URL box
 * and hands the page HTML to a new RootNode, which starts workers that fetch each matching
 * .torrent link and add result nodes to the tree. Mouse handlers record the point under the cursor
 * so the context menu and double-click can act on the FileNode there. That action opens it in the
 * browser, saves and launches text-typed torrents, scrapes, or shows its file list.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Threading;
using System.Timers;
using System.IO;
using System.Net.Sockets;
using System.Web;
using System.Security.Cryptography;
using IEControl;
using System.Text.RegularExpressions;

namespace TorrentHound
{
	/// <summary>
	/// MainForm for TorrentHound.
	/// </summary>
	public partial class MainForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button backwordButton;
		private System.Windows.Forms.Button forwardButton;
		private System.Windows.Forms.TextBox uRLLocaterBox;
		private System.Windows.Forms.MenuItem openItem1;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Button clearTreeButton;
		private System.Windows.Forms.Button helpButton;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.Button uRLButton;
		private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.Panel panel1;
		public System.Windows.Forms.TextBox searchBox;
		private System.Windows.Forms.Button searchButton;
		private System.Windows.Forms.MenuItem scrapItem2;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.MenuItem filelistItem1;
		private System.Windows.Forms.Panel panel2;
		HtmlControl htmlControl1;
		/// <summary>
		/// Root node of the most recently parsed page; each completed document replaces this
		/// reference, while earlier roots stay in the tree until Clear Tree.
		/// </summary>
		public RootNode rNode;
		/// <summary>
		/// Client point of the last mouse release over the tree, used by the context-menu items and
		/// double-click to find the node to act on.
		/// </summary>
		Point openingPoint;
		/// <summary>
		/// Guards OnLayout so the browser control and key handlers are set up once rather than on
		/// every layout pass.
		/// </summary>
		bool initialLayout = false;
		Regex fileRegex; /* matches torrent filename */
		Match fileMatch;
		/// <summary>
		/// Initializes a new instance of the <see cref="MainForm"/> class.
		/// </summary>
		public MainForm()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			// Runs the message loop on this STA thread, which the ActiveX browser control needs;
			// returns when the form closes.
			Application.Run(new MainForm());
		}

		/// <summary>
		/// Sets up all Controls, Forms, Events and Panels 
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.searchButton = new System.Windows.Forms.Button();
			this.searchBox = new System.Windows.Forms.TextBox();
			this.scrapItem2 = new System.Windows.Forms.MenuItem();
			this.filelistItem1 = new System.Windows.Forms.MenuItem();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.uRLButton = new System.Windows.Forms.Button();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.helpButton = new System.Windows.Forms.Button();
			this.clearTreeButton = new System.Windows.Forms.Button();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.openItem1 = new System.Windows.Forms.MenuItem();
			this.uRLLocaterBox = new System.Windows.Forms.TextBox();
			this.forwardButton = new System.Windows.Forms.Button();
			this.backwordButton = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// searchButton
			// 
			this.searchButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.searchButton.Location = new System.Drawing.Point(544, 40);
			this.searchButton.Name = "searchButton";
			this.searchButton.Size = new System.Drawing.Size(120, 23);
			this.searchButton.TabIndex = 8;
			this.searchButton.Text = "Torrent Search";
			this.searchButton.Click += new System.EventHandler(this.SearchButtonClick);
			// 
			// searchBox
			// 
			this.searchBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.searchBox.Location = new System.Drawing.Point(544, 64);
			this.searchBox.Name = "searchBox";
			this.searchBox.Size = new System.Drawing.Size(120, 20);
			this.searchBox.TabIndex = 2;
			this.searchBox.Text = "Type keyword here";
			// 
			// scrapItem2
			// 
			this.scrapItem2.Index = 1;
			this.scrapItem2.Text = "Scrape ";
			this.scrapItem2.Click += new System.EventHandler(this.ScrapItem2Click);
			// 
			// filelistItem1
			// 
			this.filelistItem1.Index = 2;
			this.filelistItem1.Text = "File List";
			this.filelistItem1.Click += new System.EventHandler(this.FilelistItem1Click);
			// 
			// splitter2
			// 
			this.splitter2.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.splitter2.Location = new System.Drawing.Point(221, 100);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(3, 434);
			this.splitter2.TabIndex = 2;
			this.splitter2.TabStop = false;
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(224, 100);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(472, 434);
			this.panel2.TabIndex = 3;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.Control;
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.clearTreeButton,
																				 this.helpButton,
																				 this.searchButton,
																				 this.uRLButton,
																				 this.backwordButton,
																				 this.forwardButton,
																				 this.searchBox,
																				 this.uRLLocaterBox,
																				 this.splitter1});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(696, 100);
			this.panel1.TabIndex = 0;
			// 
			// treeView1
			// 
			this.treeView1.Dock = System.Windows.Forms.DockStyle.Left;
			this.treeView1.ImageIndex = -1;
			this.treeView1.Location = new System.Drawing.Point(0, 100);
			this.treeView1.Name = "treeView1";
			this.treeView1.SelectedImageIndex = -1;
			this.treeView1.Size = new System.Drawing.Size(221, 434);
			this.treeView1.TabIndex = 1;
			this.treeView1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TreeView1MouseUp);
			this.treeView1.DoubleClick += new System.EventHandler(this.TreeView1DoubleClick);
			this.treeView1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TreeView1MouseMove);
			// 
			// uRLButton
			// 
			this.uRLButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.uRLButton.Location = new System.Drawing.Point(120, 40);
			this.uRLButton.Name = "uRLButton";
			this.uRLButton.Size = new System.Drawing.Size(72, 23);
			this.uRLButton.TabIndex = 7;
			this.uRLButton.Text = "Go To URL";
			this.uRLButton.Click += new System.EventHandler(this.URLButtonClick);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.openItem1,
																						 this.scrapItem2,
																						 this.filelistItem1});
			// 
			// helpButton
			// 
			this.helpButton.Location = new System.Drawing.Point(168, 0);
			this.helpButton.Name = "helpButton";
			this.helpButton.Size = new System.Drawing.Size(192, 23);
			this.helpButton.TabIndex = 9;
			this.helpButton.Text = "Help for the wicked";
			this.helpButton.Click += new System.EventHandler(this.HelpButtonClick);
			this.helpButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.HelpButtonMouseMove);
			// 
			// clearTreeButton
			// 
			this.clearTreeButton.Location = new System.Drawing.Point(8, 64);
			this.clearTreeButton.Name = "clearTreeButton";
			this.clearTreeButton.Size = new System.Drawing.Size(96, 23);
			this.clearTreeButton.TabIndex = 10;
			this.clearTreeButton.Text = "Clear Tree";
			this.clearTreeButton.Click += new System.EventHandler(this.ClearTreeButtonClick);
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter1.Location = new System.Drawing.Point(0, 97);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(696, 3);
			this.splitter1.TabIndex = 0;
			this.splitter1.TabStop = false;
			// 
			// openItem1
			// 
			this.openItem1.Index = 0;
			this.openItem1.Text = "Open ";
			this.openItem1.Click += new System.EventHandler(this.OpenItem1Click);
			// 
			// uRLLocaterBox
			// 
			this.uRLLocaterBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.uRLLocaterBox.Location = new System.Drawing.Point(120, 64);
			this.uRLLocaterBox.Name = "uRLLocaterBox";
			this.uRLLocaterBox.Size = new System.Drawing.Size(416, 20);
			this.uRLLocaterBox.TabIndex = 1;
			this.uRLLocaterBox.Text = "";
			// 
			// forwardButton
			// 
			this.forwardButton.Location = new System.Drawing.Point(0, 0);
			this.forwardButton.Name = "forwardButton";
			this.forwardButton.TabIndex = 3;
			this.forwardButton.Text = "Forward";
			this.forwardButton.Click += new System.EventHandler(this.ForwardButtonClick);
			// 
			// backwordButton
			// 
			this.backwordButton.Location = new System.Drawing.Point(80, 0);
			this.backwordButton.Name = "backwordButton";
			this.backwordButton.TabIndex = 4;
			this.backwordButton.Text = "Backward";
			this.backwordButton.Click += new System.EventHandler(this.BackwordButtonClick);
			// 
			// toolTip1
			// 
			this.toolTip1.AutomaticDelay = 0;
			this.toolTip1.AutoPopDelay = 5000;
			this.toolTip1.InitialDelay = 100;
			this.toolTip1.ReshowDelay = 0;
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(696, 534);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel2,
																		  this.splitter2,
																		  this.treeView1,
																		  this.panel1});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MainForm";
			this.Text = "Torrent Hound";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout (levent);
			// OnLayout runs repeatedly, so this one-time setup of the browser control, kept
			// outside InitializeComponent, happens only on the first pass.
			if (!initialLayout)
			{
				this.uRLLocaterBox.KeyPress += new KeyPressEventHandler(handleEnterURI);
				this.searchBox.KeyPress +=new KeyPressEventHandler(handleEnterSearch);
				System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
				this.htmlControl1 = new IEControl.HtmlControl();
				this.htmlControl1.Dock = System.Windows.Forms.DockStyle.Fill;
				this.htmlControl1.ContainingControl = this;
				this.htmlControl1.Enabled = true;
				this.htmlControl1.Location = new System.Drawing.Point(10, 10);
				this.htmlControl1.Name = "htmlControl1";
				// Restores the control's saved ActiveX state from the form's resources before it
				// is placed in panel2.
				this.htmlControl1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("htmlControl1.OcxState")));
				this.htmlControl1.Size = new System.Drawing.Size(400, 300);
				this.htmlControl1.TabIndex = 5;
				this.panel2.Controls.Add(this.htmlControl1);
				this.htmlControl1.NavigateComplete +=new BrowserNavigateComplete2EventHandler(htmlNavigateComplete);
				this.ResumeLayout(false);
				((System.ComponentModel.ISupportInitialize)(this.htmlControl1)).EndInit();
				this.htmlControl1.FlatScrollBars = true;
				this.htmlControl1.ActiveXEnabled = false;
				this.htmlControl1.ImagesDownloadEnabled = true;
				this.htmlControl1.ActiveXEnabled = false;
				this.htmlControl1.Clear();
				this.htmlControl1.ScriptObject = null;
				this.htmlControl1.Html ="<html><head><title>Torrent Hound </title></head><body><h2>Wellcome to Torrent Hound</h2><h3>Have fun always.</h3></body></html>";
				this.htmlControl1.TitleChanged +=new BrowserTitleChangeEventHandler(this.titleComplete);
				this.htmlControl1.DocumentComplete +=new BrowserDocumentCompleteEventHandler(this.docComplete);
				// Focuses the search box so a keyword can be typed and submitted with Enter right
				// away.
				this.searchBox.Select();
				this.initialLayout = true;
			}

		}
		private void URLButtonClick(object sender, System.EventArgs e)
		{
			htmlControl1.Navigate(this.uRLLocaterBox.Text);
		}
		private void SearchButtonClick(object sender, System.EventArgs e)
		{
			// Google search limited to the torrent file type; the keyword is URL-encoded, so 'big
			// buck bunny' is sent as q=big+buck+bunny.
			htmlControl1.Navigate("http://www.google.com/search?as_filetype=torrent&q="+HttpUtility.UrlEncode(searchBox.Text));
		}
		private void htmlNavigateComplete(object sender, IEControl.BrowserNavigateComplete2Event e)
		{
	
		}
		/// <summary>
		/// After the document is completed,update the text box that contains the url and then
		/// begin torrent parcing.
		/// </summary>
		private void docComplete(object sender, IEControl.BrowserDocumentCompleteEvent e)
		{
			// Documents reported as about:blank neither overwrite the URL box nor add a tree node.
			if (e.url != "about:blank")
			{
				this.uRLLocaterBox.Text=e.url;
				parseHtml();
			}
		}

		/// <summary>
		///  Updated the titlebar (called from a delegate after html lookup.)
		/// </summary>
		private void titleComplete(object sender, BrowserTitleChangeEvent e)
		{
			this.Text = e.text;
		}
		private void parseHtml()
		{
			IHTMLDocument2 doc =(IHTMLDocument2)htmlControl1.Document2;
			Object []fsize = new Object[int.Parse(doc.GetFileSize())];
				rNode = new RootNode("page",(string) htmlControl1.DocumentInnerHTML,this.treeView1);
				// The root must already be in treeView1 when parsing starts: workers reach the UI
				// thread through r.TreeView, which is null for a node not yet in a tree.
				this.treeView1.Nodes.Add(rNode);
				rNode.parseHtmlToNodes();
				rNode.Expand();
		}
/// <summary>
/// Returns a magnitude size representation eg (kB, mb)  for a long type
/// </summary>
		private string parsetoKB(long l)
		{
			// Zero yields an empty string, leaving the tooltip's size line blank.
			if (l ==0)
			{
				return("");
			}
			else if (l <1000)
			{
				return String.Format(@"{0}",l)+" Bytes";
			}
			else if (l < 10000000)
			{
				// Decimal units with integer division: 999 gives '999 Bytes', 2,500,000 gives
				// '2500 kB'.
				return String.Format(@"{0}",(l/1000))+" kB";
			}
			else if (l < 10000000000)
			{
				// From ten million up to below ten billion: 1,500,000,000 gives '1500 mB'.
				return String.Format(@"{0}",(l/1000000))+" mB";
			}
			else
			{
				// Ten billion and above in whole billions, so 25,000,000,000 gives '25 Gb'.
				return String.Format(@"{0}",(l/1000000000))+" Gb";
			}
		}
/// <summary>
/// After the enter key is sent in the url box,navigate to the url
/// </summary>
		private void handleEnterURI(Object o, KeyPressEventArgs e)
		{
			// '\r' is what Enter produces; marking it handled stops the text box from processing
			// it further.
			if (e.KeyChar == '\r') 
			{
				htmlControl1.Navigate(this.uRLLocaterBox.Text);
				e.Handled =true;
			}
		}

/// <summary>
/// After the enter key is sent in the search box send the search request
/// </summary>
		private void handleEnterSearch(Object o, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r') 
			{
				htmlControl1.Navigate("http://www.google.com/search?as_filetype=torrent&q="+HttpUtility.UrlEncode(searchBox.Text));
				e.Handled =true;
			}
		}

		private void HelpButtonClick(object sender, System.EventArgs e)
		{
			htmlControl1.Clear();
			htmlControl1.Html = HtmlText.helpText;
		}
		private void ForwardButtonClick(object sender, System.EventArgs e)
		{
			try
			{
				// Any exception from history navigation is swallowed, so the button then does
				// nothing.
				htmlControl1.GoForward();
			}
			catch{;}
		}
		private void BackwordButtonClick(object sender, System.EventArgs e)
		{
			try
			{
				htmlControl1.GoBack();
			}
			catch{;}
		}
		private void ClearTreeButtonClick(object sender, System.EventArgs e)
		{
			this.treeView1.Nodes.Clear();
		}
/// <summary>
/// Performs a web open with the according url if its a webpage or a bittorrent MIME</br>
/// Performs a file save and runs the file if it contains a text/plain MIME</br>
/// </summary>
		private void OpenItem1Click(object sender, System.EventArgs e)
		{
			// Uses the point saved by TreeView1MouseUp; the menu only opens over a FileNode, so
			// the cast targets the right-clicked node.
			FileNode n = (FileNode)(treeView1.GetNodeAt(openingPoint));
			if (n.ftype == (int)FileNode.FileType.html || n.ftype == (int)FileNode.FileType.torrent)
			{
				htmlControl1.Navigate(n.uri);
			} 
			else if (n.ftype == (int)FileNode.FileType.text)
			{
				// Text-typed torrents are written to a torrents folder under the current directory
				// and then opened.
				if (!(Directory.Exists("torrents")))
				{
					Directory.CreateDirectory("torrents");
				}
				fileRegex = new Regex(@"(?'filename'[^(\x2f\x5c)]*\x2etorrent)");
				fileMatch = fileRegex.Match(HttpUtility.UrlDecode(n.uri));
				string fileName = fileMatch.Groups["filename"].Value;
				string fullpath = Directory.GetCurrentDirectory()+"//torrents//"+fileName;
				if (File.Exists(fullpath))
				{
					File.Delete(fullpath);
				}
				FileStream output = new FileStream(fullpath,FileMode.Create);
				BinaryWriter fileWriter = new BinaryWriter(output);
				// Reads torrentSaveStream, a separate stream over the downloaded bytes, so
				// torrentStream's position is untouched; exactly torrentLength bytes are copied.
				BinaryReader memReader = new BinaryReader(n.torrentSaveStream);
				for (int i = 0 ; i < n.torrentLength ; i++)
				{
					fileWriter.Write(memReader.ReadByte());
				}
				memReader.Close();
				fileWriter.Close();
				// Opens the saved file with the program the shell associates with .torrent files.
				System.Diagnostics.Process.Start(fullpath);
			}

		}
		private void ScrapItem2Click(object sender, System.EventArgs e)
		{
			FileNode n = (FileNode)(treeView1.GetNodeAt(openingPoint));
			try
			{
				if (n.ftype == (int)FileNode.FileType.html)
				{
					MessageBox.Show("Webpages cannot be scraped");
				}
				else
				{
					Scraper s = new Scraper(ref n);
					// The scrape runs on a background thread so the UI stays responsive and the
					// thread does not keep the process alive on exit.
					Thread starter = new Thread(new ThreadStart(s.doScrape));
					starter.IsBackground = true;
					starter.Start();
				}
			}
			catch(Exception ex)
			{
				// Only exceptions raised on this thread, such as from the Scraper constructor,
				// reach here; 'No support' is shown as such on the node, any other failure as
				// TimeOut.
				if (ex.Message.CompareTo("No support") == 0)
				{
					n.Text = "No support";
				}
				else
				{
					n.Text = "TimeOut";
				}
				// Repaints so the changed node text shows at once.
				n.TreeView.Invalidate();
			}
		}

		private void FilelistItem1Click(object sender, System.EventArgs e)
		{
			try
			{
				FileNode n = (FileNode)(treeView1.GetNodeAt(openingPoint));
				if (n.ftype == (int)FileNode.FileType.html)
				{
					MessageBox.Show("WebPages dont have file lists");
				}
				// A pathBuilder holding just a single space shows the node's tip text instead of a
				// file list.
				if (n.pathBuilder.ToString().CompareTo(" ") == 0)
				{
					MessageBox.Show(n.tipsText);
				}
				else
				{
					MessageBox.Show(n.pathBuilder.ToString());
				}
			}
			catch
			{;}
		}

		private void TreeView1DoubleClick(object sender, System.EventArgs e)
		{
			try
			{
				// DoubleClick carries no coordinates, so the node comes from the point saved by
				// the preceding MouseUp; a page or invalid node fails the cast and the catch
				// ignores it.
				FileNode n = (FileNode)(treeView1.GetNodeAt(openingPoint));
				if (n.ftype == (int)FileNode.FileType.html || n.ftype == (int)FileNode.FileType.torrent)
				{
					MessageBox.Show("opening");
					htmlControl1.Navigate(n.uri);
				} 
				else if (n.ftype == (int)FileNode.FileType.text)
				{
					MessageBox.Show("opening text as torrent");
					if (!(Directory.Exists("torrents")))
					{
						Directory.CreateDirectory("torrents");
					}
					fileRegex = new Regex(@"(?'filename'[^(\x2f\x5c)]*\x2etorrent)");
					fileMatch = fileRegex.Match(HttpUtility.UrlDecode(n.uri));
					string fileName = fileMatch.Groups["filename"].Value;
					string fullpath = Directory.GetCurrentDirectory()+"//torrents//"+fileName;
					// FileMode.Create overwrites an existing file, so no delete is needed here.
					FileStream output = new FileStream(fullpath,FileMode.Create);
					BinaryWriter fileWriter = new BinaryWriter(output);
					BinaryReader memReader = new BinaryReader(n.torrentSaveStream);
					for (int i = 0 ; i < n.torrentLength ; i++)
					{
						fileWriter.Write(memReader.ReadByte());
					}
					memReader.Close();
					fileWriter.Close();
					System.Diagnostics.Process.Start(fullpath);
				}
			}
			catch{;}
		}
/// <summary>
/// Keeps the point for the context menu and double click, and brings up the context menu on colored nodes
/// </summary>
		private void TreeView1MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			openingPoint = new Point(e.X,e.Y);
			// The point is saved for every button, but the menu appears only over FileNode
			// results, never over page roots or invalid nodes.
			if (e.Button == MouseButtons.Right && treeView1.GetNodeAt(openingPoint) is FileNode)
			{
				contextMenu1.Show(treeView1,openingPoint);
			}
		}
/// <summary>
/// Tool tips: name and size of the file (or the url of a webpage), seeds and leaches after a scrape
/// </summary>
		private void TreeView1MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Over blank space or non-file nodes n is null and the previous tip stays.
			FileNode n = treeView1.GetNodeAt(e.X,e.Y) as FileNode;
			if (n != null)
			{
				string tip = n.tipsText+"\n"+parsetoKB(n.length);
				// Seed and leech counts appear only once a scrape has filled seeds.
				if (n.seeds != null && n.seeds.Length > 0)
				{
					tip += "\nSeeds: "+n.seeds+"\nLeaches: "+n.leaches;
				}
				// One tooltip serves the whole tree, so its text is reset on each move to match
				// the node under the cursor.
				this.toolTip1.SetToolTip(this.treeView1,tip);
			}
		}

		private void HelpButtonMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.toolTip1.SetToolTip(this.helpButton,"Quick Help: Search using any keyword. Expand 'page' node. \n If torrents are availlible they will appear as blue nodes on\n the treeview in the left panel. double click on the node\n to open or right click to scrape or get the file list.");
		}

	}
}
