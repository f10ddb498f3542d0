/*
 * Holds the help page shown to the user as one static HTML string. The class keeps no other state,
 * and its constructor does nothing. The page explains node colors, node states, tool tips, the
 * context menu and double clicking.
 */
using System;
using System.IO;
using System.Windows.Forms;






namespace TorrentHound 
{
	public class HtmlText
	{
		/// <summary>
		/// Several node states described here match status texts set in the shown code. FileNode
		/// sets corrupted when decoding fails. Scraper sets Scraping before a request, responded
		/// when the tracker answers, No support when the announce address has no announce segment,
		/// and Time out for any other failure. The tool tip section refers to the name, size, seed
		/// and leach values that FileNode collects while decoding. Editing a node label in code
		/// without updating this text leaves the help describing states the user will not see.
		/// </summary>
		public static string helpText = "<html><head><title>Torrent Hound </title></head><body><h1>Torrent Hound  Help</h1>"+
              "<h2> Nodes</h2><h3>Colored Nodes</h3><p>Colored nodes can always opened by double clicking on them. Blue nodes are torrrents. "+
              "Yellow nodes are webpages.  Right clicking on colored nodes brings up the context menu<h3>Torrent node</h3>"+
              "<p>Indicates a valid torrent</P><h3>Torrent as text node</h3>"+
              "<p>Indicates a torrent file whose mimetype is 'text'. It can still be opened or scraped</p>"+
              "<h3>Corrupt node</h3>"+
              "<p>Indicates a file who's data has become corrupted</P>"+
              "<h3>Unknown node</h3>"+
              "<p>Indicates a file that is not a torrent file</P><h3>Webpage node</h3>"+
              "<p>The file is html and can be opened in the browser window</P><h3>Time out node</h3>"+
              "<p>Indicates that the server has not been scraped successfully</P>"+
              "<h3>Scraping node</h3>"+
              "<p>Torrent Hound is trying to contact the scrape server</P>"+
              "<h3>Responded node</h3>"+
              "<p>The server has been scraped. The number of seeds and leaches is now available in the tool tips</P>"+
              "<h3>No support node</h3>"+
              "<p>This torrent does not support scraping</P><h2>Tool tips</h2>"+
              "<p>Tool tips contain the name and size of the file or in the case of a webpage the URL. "+
              "After the torrent has been scraped, tool tips also contains the number of seeds and leaches "+
              "Activate the tool tips by hovering the mouse over the node you are interested in</p>"+
              "<h2>Context menu</h2><p>Right click on the node of the file you want to open, scrape or view the file list, to bring up the context menu</p><h3>Open</h3>"+
              "<p>Opens the torrent file in the default torrent client. A bittorrent client needs to be installed for Torrent Hound to work properly</P>"+
              "<h3>Scrape</h3><p>Scrapes the server to determine the number of seeds and leaches</P><h3>File List</h3>"+
              "<p>Shows the file list or possibly the parts list it there is just one file.</P><h2>Double click</h2><p>double click on 'torrent', 'torrent as text' or 'webpage' to open</p>"+
              "<h2>About</h2><p>Torrent Hound was programed by Sam Porter It is FREE. Source code and ideas were taken from <a href=http://www.rssbandit.org/>RSS Bandit<a> "+
              ",<a href=http://torrentspy.sourceforge.net/> Torrent Spy</a> and "+
              "<a href=http://www.bittorrent.com/>BitTorrent</a>. Appropriate licences apply. Torrent Hound can be downloaded at "+
              ""+
              "<a href=http://downloads.example/houndproject/>http://downloads.example/houndproject/ <a> Have Fun</P></body></html>";
	/// <summary>
	/// Nothing needs constructing, since callers read helpText statically.
	/// </summary>
	public HtmlText(){}
	}
}
