/*
 * Decodes a bencoded stream into child tree nodes under one file entry and pulls out the values
 * used for tool tips and scraping. fillTree picks the stream by ftype and calls decodeToNodes.
 * decodeToNodes starts a recursive descent in decodeFile, which dispatches on one lookahead
 * character. Each decoder returns the next unread character to its caller. The decoders share the
 * presentNode cursor, keyString, isKey and depth. Inside the info dictionary they also copy every
 * byte they read into infoDirectory, so Scraper can hash it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Drawing;
using System.Collections;

namespace TorrentHound 
{
	public class FileNode:TreeNode 
	{
		public enum FileType
		{
			html=0,text=1,torrent=2,timout=3,unknown=4,corrupt=5
		}
		/// <summary>
		/// Picks the label of the next dictionary: meta gives Meta and scrape gives scrape. Once
		/// used, decodeDictionary switches to other, so every later dictionary is labeled d.
		/// </summary>
		public enum directoryType
		{
			meta=0,scrape=1,other=2
		}
		public TreeNode presentNode;
		public string uri;
		public long fileStringLength;

		public MemoryStream torrentStream;
		public MemoryStream torrentSaveStream;
		public BufferedStream torrentStream2;
		public string filestring;
		public int ftype;
		public int torrentLength;
		public string tipsText;
		public string tipsLength;
		public long length;
		/// <summary>
		/// Text of the most recent dictionary key, or nadanadaKey once its value has been consumed.
		/// </summary>
		private string keyString;
		public FileNode momma;
		public int depth;
		public int subStringLength;
		/// <summary>
		/// True only while an entry's key string is pending, so that string becomes the parent of
		/// its value.
		/// </summary>
		private bool isKey;
		string lastString;
		public BinaryReader memoryReader;
		RootNode r;

		private bool isInfoDirectory;
		public byte[] infoArray;
		/// <summary>
		/// infoDirectoryDepth is the depth at which the info dictionary began. Recording stops when
		/// depth falls back to that value.
		/// </summary>
		private int infoDirectoryDepth;
		private ArrayList infoDirectory;
		byte infoByte;
		public string announceUri;
		public int dType;
		public string seeds;
		public string leaches;
		bool isPath;
		public StringBuilder pathBuilder;

		public FileNode(string s,ref RootNode r):base(s)
		{
			this.momma=this;
			this.r=r;
			this.depth=0;
			this.infoDirectory = new ArrayList();
			infoByte = 120;
		}
		public void fillTree()
		{
			switch(this.ftype)
			{
				case (int)FileType.html:
					tipsText=uri;
					break;
				
				case (int)FileType.torrent:
					this.dType=(int)directoryType.meta;
					memoryReader=new BinaryReader(torrentStream2);
					this.decodeToNodes();
					memoryReader.Close();
					break;
				case (int)FileType.text:
					this.dType=(int)directoryType.meta;
					memoryReader=new BinaryReader(torrentStream);
					this.decodeToNodes();
					memoryReader.Close();
					break;
				case (int)FileType.timout:
					break;
				case (int)FileType.unknown:
					tipsText="unknown filetype";
					break;
			}
		}	
		/// <summary>
		/// Every ref presentNode parameter below aliases this field, because this first call passes
		/// the field and each decoder passes its own parameter on. Every assignment therefore moves
		/// one shared cursor. Meta mode clears the totals; scrape mode keeps them, so seeds and
		/// leaches sit beside the metadata already read.
		/// </summary>
		public void decodeToNodes()
		{
			presentNode=this;

			keyString="nadanadaKey"; 
			isInfoDirectory=false;
			if(dType==(int)directoryType.meta)
			{
				this.tipsLength="";
				length=0;
				seeds="";
				leaches="";
				isPath=false;
				pathBuilder=new StringBuilder(" ");
			}
			try
			{
				decodeFile((char)(memoryReader.ReadByte()),ref presentNode);
			}
			catch
			{
				// Reading past the end of the stream or an unparsable length ends up here and
				// marks the entry corrupted.
				this.Text="corrupted";
				this.BackColor=System.Drawing.Color.White;
				this.ForeColor=System.Drawing.Color.Black;
				this.TreeView.Invalidate();
				ftype=(int)FileType.corrupt;
			}
			
			memoryReader.Close();
		}

		/// <summary>
		/// Any byte other than d, l, i, : or e is taken as the first digit of a string length. A
		/// string therefore takes two calls: the digit call parses the length and returns ':', and
		/// the ':' call reads the body.
		/// </summary>
		private char decodeFile(char bencodeType,ref TreeNode presentNode)
		{
			if(bencodeType.Equals('d'))
			{
				
				return decodeDictionary(ref presentNode);
			}
			else	if(bencodeType.Equals('l'))
			{
				
				return decodeList(ref presentNode);
			}
			else	if(bencodeType.Equals('i'))
			{
				
				return decodeInteger(ref presentNode);
			}
			else	if(bencodeType.Equals(':'))
			{
				
				return decodeString(ref presentNode);
			}
			else	if(bencodeType.Equals('e'))
			{
				
				return 'e';
			}
			else return decodeStringLength(bencodeType ,ref presentNode);
		}
		/// <summary>
		/// Example: for d3:fooi5ee the loop reads key foo, which becomes presentNode. It skips the
		/// extra call because the value starts with i, adds 5 under foo, steps back to the
		/// dictionary node and stops on e.
		/// </summary>
		private char decodeDictionary(ref TreeNode presentNode)
		{
			if(keyString.CompareTo("info")==0)
			{
				isInfoDirectory=true;
				infoDirectoryDepth=depth;
			}
			if(isInfoDirectory)
				infoDirectory.Add((byte)'d');
			string tn="";
			switch(this.dType)
			{
				case (int)directoryType.other:
					tn="d";
					break;
				case (int)directoryType.meta:
					tn="Meta";
					dType=(int)directoryType.other;
					break;
				case (int)directoryType.scrape:
					tn="scrape";
					dType=(int)directoryType.other;
					break;
			}
			DictionaryNode  dn=new DictionaryNode(tn,ref momma);
			object [] objects={dn,presentNode};
			presentNode.TreeView.Invoke(r.dAddDictionaryNode,objects);
			presentNode=dn;
			depth++;
			infoByte=memoryReader.ReadByte();
			char ch=(char)infoByte;
			while(ch!='e')
			{
				isKey=true;
				ch=decodeFile(ch,ref presentNode);
				ch=decodeFile(ch,ref presentNode);
				// A string value still needs its body call after the length call, while d, l and i
				// values are decoded whole by the next call.
				if(ch!='l'&&ch!='d'&&ch!='i')
					ch=decodeFile(ch,ref presentNode);
				ch=decodeFile(ch,ref presentNode);
				this.presentNode=presentNode.Parent;
			}
			 this.presentNode=presentNode.Parent;
			if(isInfoDirectory)
				infoDirectory.Add((byte)'e');
			depth--;
			if(this.infoDirectoryDepth==depth)
			{
				this.isInfoDirectory=false;
				infoArray=new byte[infoDirectory.Count];
				infoDirectory.CopyTo(infoArray);
			}
			this.keyString="nadanadaKey";
			this.isKey=false;
			// At the outermost dictionary nothing is read after the final e, so a stream that ends
			// there does not throw.
			if(depth==0)
			{
				if(ch!='e')
				{
					throw new Exception("corrupted");
				}
				return ch;
			}
			
			return (char)memoryReader.ReadByte();
		}
		private char decodeList(ref TreeNode presentNode)
		{
			if(keyString.CompareTo("path")==0)
				this.isPath=true;
			if(this.isInfoDirectory)
				infoDirectory.Add((byte)'l');
				
			DictionaryNode dn=new DictionaryNode("l",ref momma);
			object[] objects={dn,presentNode};
			presentNode.TreeView.Invoke(r.dAddDictionaryNode,objects);
			presentNode=dn;
			char ch;
			depth++;
			infoByte=memoryReader.ReadByte();
			ch=(char)infoByte;
			// A string element takes both calls, length then body; a nested list goes straight to
			// the second call.
			while(ch!='e')
			{
				if(ch!='l'||ch=='d'||ch=='i')
				{
				ch=decodeFile(ch,ref presentNode);
				}
				ch=decodeFile(ch,ref presentNode);
			}
			presentNode=presentNode.Parent;
			if(this.isInfoDirectory)
				infoDirectory.Add((byte)'e');
			this.keyString="nadanadaKey";
			this.isKey=false;
			// Strings in one path list are appended with no separator, and each path list ends
			// with a space. Paths [x.txt] and [y.txt] therefore leave pathBuilder as " x.txt y.txt
			// ".
			if(this.isPath)
			{
				this.isPath=false;
				this.pathBuilder.Append(" ");
			}
			depth--;
			return (char)memoryReader.ReadByte();
		}
		private char decodeInteger(ref TreeNode presentNode)
		{
			
			if(this.isInfoDirectory)
				infoDirectory.Add((byte)'i');
			StringBuilder sBuilder=new StringBuilder();
			int i=0;
			
			while((char)(infoByte=memoryReader.ReadByte())!='e')
			{
				
				if(this.isInfoDirectory)
					infoDirectory.Add(infoByte);
				sBuilder.Insert(i,(char)infoByte);
				i++;
			}
			//length parsing
			if(keyString.CompareTo("length")==0)
			{
				
				// length sums every length key, so files of 100 and 250 bytes give 350. tipsLength
				// keeps only the last value, 250.
				tipsLength=sBuilder.ToString();
				length+=long.Parse(sBuilder.ToString());
			}
		
				if(keyString.CompareTo("complete")==0)
				{
					seeds=sBuilder.ToString();
				}
				if(keyString.CompareTo("incomplete")==0)
				{
					leaches=sBuilder.ToString();
				}
			
			this.keyString="nadanadaKey";
			this.isKey=false;
			DictionaryNode dn=new DictionaryNode(sBuilder.ToString(),ref momma);
			object[] objects={dn,presentNode};
			presentNode.TreeView.Invoke(r.dAddDictionaryNode,objects);
			// The closing e is recorded after the digits, so the info copy keeps i, digits, e in
			// source order.
			if(this.isInfoDirectory)
				infoDirectory.Add((byte)'e');
			return (char)memoryReader.ReadByte();
		}
		private char decodeString(ref TreeNode presentNode)
		{
			string chString="bla";
			if(this.isInfoDirectory)
				infoDirectory.Add((byte)':');
			// The value after a pieces key is read and recorded but shown as hash. Setting
			// lastString to hash stops the following string from being skipped too.
			if(this.lastString!="pieces")
			{
			StringBuilder sBuilder=new StringBuilder(1024);
			for(int i=0;i<subStringLength;i++)
			{
				char ch=(char)(infoByte=memoryReader.ReadByte());
				if(this.isInfoDirectory)
					infoDirectory.Add(infoByte);
				sBuilder.Insert(i,ch);
				chString=sBuilder.ToString();
			}
			this.lastString=chString;
			if(keyString.CompareTo("name")==0)
			{
				tipsText=chString;
			}
			else if(keyString.CompareTo("announce")==0)
				announceUri=chString;
			else if(this.isPath) //path is in a list so it needs to be separated by spaces
				pathBuilder.Append(chString);

			}
			else //pieces is too long to display
			{
				for(int i=0;i<subStringLength;i++)
				{
					infoByte=memoryReader.ReadByte();
					if(this.isInfoDirectory)
					infoDirectory.Add(infoByte);
				}
				this.lastString="hash";
				chString="hash";
			}
			DictionaryNode dn=new DictionaryNode(chString,ref momma);
			object[] objects={dn,presentNode};
			r.TreeView.Invoke(r.dAddDictionaryNode,objects);
			if(this.isKey)
			{
				presentNode=dn;   // StringNodes are never Parents so i put dictionaries at those points
				keyString=chString;
			}
			else 
				this.keyString="nadanadaKey";
			this.isKey=false;
			return (char)memoryReader.ReadByte();
		}
		private char decodeStringLength(char firstChar,ref TreeNode presentNode)
		{
			if(this.isInfoDirectory)
				infoDirectory.Add((byte)firstChar);
			StringBuilder sBuilder=new StringBuilder(100);
			sBuilder.Insert(0,firstChar);
			int i=1;
			
			// The ':' ends the length and is not recorded here, because decodeString records it
			// when it is called with it next.
			while((char)(infoByte=memoryReader.ReadByte())!=':')
			{
				if(this.isInfoDirectory)
					infoDirectory.Add(infoByte);
				sBuilder.Insert(i,(char)infoByte);
				i++;
			}
			this.subStringLength=int.Parse(sBuilder.ToString());
			return (char)infoByte;
		}

		private char decodeE(ref TreeNode presentNode)
		{
			depth--;
			return (char)memoryReader.ReadByte();
		}
		
	}
}
