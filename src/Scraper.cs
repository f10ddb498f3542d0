/*
 * Asks a tracker's scrape service for the seed and leach counts of one torrent and decodes the
 * reply into that torrent's tree. The query key is the SHA-1 of the info dictionary bytes recorded
 * by FileNode. The node's text reports progress and failure.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Web;

namespace TorrentHound 
{
	public class Scraper
	{
		FileNode f;
		Regex scrapRegex;

		byte [] info_hash;
		public Scraper(ref FileNode f)
		{
			this.f = f;
		}
		public void doScrape()
		{
			try
			{
				f.Text = "Scraping";
				f.TreeView.Invalidate();
				SHA1 sha = new SHA1CryptoServiceProvider();
				info_hash = sha.ComputeHash(f.infoArray);
				 
				scrapRegex = new Regex("announce",RegexOptions.IgnoreCase);
				if(!scrapRegex.IsMatch(f.announceUri))
				{
					throw new Exception("No support");
				}
				// Only the first announce match is replaced, so a path ending in /announce becomes
				// /scrape. The 20-byte hash is URL-encoded into the query.
				string scrapeUri=scrapRegex.Replace(f.announceUri,"scrape",1);

				Uri URItoGet=new Uri(scrapeUri+"?info_hash="+HttpUtility.UrlEncode(info_hash,0,20),true);
				HttpWebRequest Requestor;
				Requestor	=	(HttpWebRequest)	WebRequest.Create(URItoGet);
				Requestor.Timeout=150000;
				Requestor.UserAgent="Torrent Hound";
				HttpWebResponse Response			=	(HttpWebResponse)Requestor.GetResponse();

				if(Requestor.HaveResponse)
				{
					f.Text="responded";
					
					f.TreeView.Invalidate();
				}

				f.memoryReader=new BinaryReader(Response.GetResponseStream());
				f.dType=(int)FileNode.directoryType.scrape;
				f.decodeToNodes();

				Response.Close();
				
			}
			catch(Exception e)
			{
				if(e.Message.CompareTo("No support")==0)
				{
					f.Text="No support";
				}
				else
					f.Text="Time out";
				f.TreeView.Invalidate();
			}
		}
	
	}
}
