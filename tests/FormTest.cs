using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using IEControl;
using NUnit.Framework;

namespace TorrentHound.Tests
{
	/// <summary>
	/// A shown MainForm for each test, driven through its own controls and handlers.
	/// </summary>
	public abstract class FormTest
	{
		/// <summary>
		/// The folder above the one holding the test assembly, where bin and stubs are looked up.
		/// </summary>
		protected static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(new Uri(typeof(FormTest).Assembly.CodeBase).LocalPath), ".."));
		protected MainForm form;

		[SetUp]
		public void ShowForm()
		{
			form = new MainForm();
			form.Show();
			Application.DoEvents();
		}

		[TearDown]
		public void HideForm()
		{
			// workers still handing nodes to the tree get a little time; the form is hidden, not disposed under them
			DateTime end = DateTime.Now.AddMilliseconds(300);
			while (DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			form.Hide();
		}

		protected static byte[] SiteFile(string path)
		{
			return File.ReadAllBytes(Path.Combine(Root, "stubs/web/site/" + path));
		}

		/// <summary>The bytes of the info dictionary of a torrent whose last key is info.</summary>
		protected static byte[] InfoDictionary(byte[] torrent)
		{
			string text = Encoding.ASCII.GetString(torrent);
			// The +6 skips "4:info" so the slice starts at its 'd'. The length drops the last
			// byte, the outer dictionary's 'e', which holds only when info is the last key.
			int info = text.IndexOf("4:infod") + 6;
			return Encoding.ASCII.GetBytes(text.Substring(info, text.Length - 1 - info));
		}

		protected static T Field<T>(object target, string name)
		{
			// Reaches private controls by field name; a renamed field makes GetField return null
			// and this throw.
			return (T)target.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
		}

		protected HtmlControl Pane
		{
			get { return Field<HtmlControl>(form, "htmlControl1"); }
		}

		protected TreeView Tree
		{
			get { return Field<TreeView>(form, "treeView1"); }
		}

		protected void Click(string button)
		{
			Field<Button>(form, button).PerformClick();
		}

		protected void Call(string handler, params object[] args)
		{
			try
			{
				typeof(MainForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
			}
			catch (TargetInvocationException e)
			{
				// Rethrows the handler's own exception instead of the reflection wrapper.
				throw e.InnerException;
			}
		}

		/// <summary>Types the text into the box and presses Enter.</summary>
		protected void Enter(string box, string text)
		{
			Field<TextBox>(form, box).Text = text;
			Call(box == "searchBox" ? "handleEnterSearch" : "handleEnterURI", null, new KeyPressEventArgs('\r'));
		}

		/// <summary>Sends a mouse event of the tree (TreeView1MouseUp, TreeView1MouseMove) over the node.</summary>
		protected void Mouse(string handler, TreeNode node)
		{
			Rectangle bounds = node.Bounds;
			Call(handler, Tree, new MouseEventArgs(MouseButtons.Left, 1, bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2, 0));
		}

		protected static void WaitFor(Func<bool> done)
		{
			DateTime end = DateTime.Now.AddSeconds(30);
			while (!done())
			{
				Assert.That(DateTime.Now, Is.LessThan(end), "timed out");
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		/// <summary>Waits for the last page node to hold count nodes, every torrent among them decoded.</summary>
		protected TreeNode Discovered(int count)
		{
			WaitFor(delegate
			{
				if (Tree.Nodes.Count == 0 || LastPage.Nodes.Count < count)
				{
					return false;
				}
				foreach (TreeNode node in LastPage.Nodes)
				{
					FileNode file = node as FileNode;
					// A torrent counts as decoded once infoArray is set, which happens only when
					// its info dictionary closes.
					if (file != null && (file.ftype == (int)FileNode.FileType.text || file.ftype == (int)FileNode.FileType.torrent) && file.infoArray == null)
					{
						return false;
					}
				}
				return true;
			});
			return LastPage;
		}

		protected TreeNode LastPage
		{
			get { return Tree.Nodes[Tree.Nodes.Count - 1]; }
		}

		protected static List<string> Texts(TreeNode parent)
		{
			List<string> texts = new List<string>();
			foreach (TreeNode node in parent.Nodes)
			{
				texts.Add(node.Text);
			}
			return texts;
		}

		/// <summary>Runs the action, answering each message box that it shows; returns their messages.</summary>
		protected static List<string> Messages(Action action)
		{
			List<string> messages = new List<string>();
			// A forms timer still ticks inside the message loop of a modal box, so it can close
			// the box that keeps action from returning.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form box in Application.OpenForms)
				{
					// The box is found by its class name and its text is read from the private
					// msgbox_text field, so this depends on those names.
					if (box.GetType().Name == "MessageBoxForm" && box.Visible)
					{
						messages.Add(Field<string>(box, "msgbox_text"));
						box.Close();
						break;
					}
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Dispose();
			}
			return messages;
		}
	}
}
