// Stand-in for IEControl, the wrapper of Internet Explorer's WebBrowser ActiveX control,
// which cannot run here. It is not a browser: it fetches a page with HttpWebRequest (so the
// http_proxy setting applies), shows its HTML source as read-only text and raises the events
// that Torrent Hound listens to. Only the members that Torrent Hound uses are here.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace IEControl
{
	public class BrowserNavigateComplete2Event
	{
	}

	public class BrowserDocumentCompleteEvent
	{
		public string url;
		public BrowserDocumentCompleteEvent(string url)
		{
			this.url = url;
		}
	}

	public class BrowserTitleChangeEvent
	{
		public string text;
		public BrowserTitleChangeEvent(string text)
		{
			this.text = text;
		}
	}

	public delegate void BrowserNavigateComplete2EventHandler(object sender, BrowserNavigateComplete2Event e);
	public delegate void BrowserDocumentCompleteEventHandler(object sender, BrowserDocumentCompleteEvent e);
	public delegate void BrowserTitleChangeEventHandler(object sender, BrowserTitleChangeEvent e);

	public interface IHTMLDocument2
	{
		string GetFileSize();
	}

	public class HtmlControl : TextBox, ISupportInitialize, IHTMLDocument2
	{
		public event BrowserNavigateComplete2EventHandler NavigateComplete;
		public event BrowserTitleChangeEventHandler TitleChanged;
		public event BrowserDocumentCompleteEventHandler DocumentComplete;

		public Control ContainingControl { get; set; }
		public AxHost.State OcxState { get; set; }
		public bool FlatScrollBars { get; set; }
		public bool ActiveXEnabled { get; set; }
		public bool ImagesDownloadEnabled { get; set; }
		public object ScriptObject { get; set; }

		string html = "";
		List<string> history = new List<string>();
		int position = -1;

		public HtmlControl()
		{
			Multiline = true;
			ReadOnly = true;
			ScrollBars = ScrollBars.Both;
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		public string DocumentInnerHTML
		{
			get { return html; }
		}

		public object Document2
		{
			get { return this; }
		}

		public string GetFileSize()
		{
			return Encoding.UTF8.GetByteCount(html).ToString();
		}

		public string Html
		{
			set { Display(value, "about:blank"); }
		}

		public new void Clear()
		{
			html = "";
			base.Clear();
		}

		public void Navigate(string url)
		{
			history.RemoveRange(position + 1, history.Count - position - 1);
			history.Add(url);
			position++;
			Load(url);
		}

		public void GoBack()
		{
			Load(history[position - 1]);
			position--;
		}

		public void GoForward()
		{
			Load(history[position + 1]);
			position++;
		}

		void Load(string url)
		{
			string page;
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
				using (WebResponse response = request.GetResponse())
				using (StreamReader reader = new StreamReader(response.GetResponseStream()))
				{
					page = reader.ReadToEnd();
				}
			}
			catch (Exception e)
			{
				// A failed request puts the exception message in place of the page and still
				// raises the same events as a successful load, whereas Internet Explorer would
				// show its own error page instead.
				page = e.Message;
			}
			if (NavigateComplete != null)
			{
				NavigateComplete(this, new BrowserNavigateComplete2Event());
			}
			Display(page, url);
		}

		void Display(string page, string url)
		{
			html = page;
			Text = page;
			Match title = Regex.Match(page, "<title>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			if (TitleChanged != null)
			{
				TitleChanged(this, new BrowserTitleChangeEvent(title.Success ? title.Groups[1].Value : url));
			}
			if (DocumentComplete != null)
			{
				DocumentComplete(this, new BrowserDocumentCompleteEvent(url));
			}
		}
	}
}
