/*
 * Tree node for one decoded bencode value, remembering its owning FileNode.
 */
using System.Windows.Forms;


namespace TorrentHound 
{
	public class DictionaryNode:TreeNode 
	{
		public FileNode momma;
		public DictionaryNode(string s,ref FileNode m):base(s)
		{
			momma=m;
		}

		
	}
}
