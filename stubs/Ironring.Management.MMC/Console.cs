// Stand-in for the MMC console: loads the snap-in dll named on the command line and shows its nodes.
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Ironring.Management.MMC
{
	public class ConsoleWindow : Form
	{
		private SnapinBase snapin;
		private TreeView tree = new TreeView();
		private Panel resultPane = new Panel();

		[STAThread]
		public static void Main(string[] args)
		{
			Assembly assembly = Assembly.LoadFrom(args[0]);
			Type snapinType = assembly.GetTypes().First(t => t.IsDefined(typeof(SnapinInAttribute), false));
			Type aboutType = assembly.GetTypes().First(t => t.GetCustomAttributes(typeof(AboutSnapinAttribute), false)
				.Any(a => ((AboutSnapinAttribute)a).SnapinType == snapinType));
			About about = (About)Activator.CreateInstance(aboutType);
			ConsoleWindow window = new ConsoleWindow((SnapinBase)Activator.CreateInstance(snapinType));
			window.Text = about.Description;
			window.Icon = new Icon(assembly.GetManifestResourceStream(aboutType, about.MainIconName));
			Application.Run(window);
		}

		public ConsoleWindow(SnapinBase snapin)
		{
			this.snapin = snapin;
			Size = new Size(800, 500);
			tree.Dock = DockStyle.Left;
			tree.Width = 250;
			tree.AfterSelect += new TreeViewEventHandler(Tree_AfterSelect);
			tree.NodeMouseClick += new TreeNodeMouseClickEventHandler(Tree_NodeMouseClick);
			resultPane.Dock = DockStyle.Fill;
			Controls.Add(resultPane);
			Controls.Add(tree);
			Redraw();
		}

		private void Redraw()
		{
			tree.Nodes.Clear();
			resultPane.Controls.Clear();
			if (snapin.RootNode != null)
				tree.Nodes.Add(Draw(snapin.RootNode));
			tree.ExpandAll();
		}

		private TreeNode Draw(BaseNode node)
		{
			TreeNode treeNode = new TreeNode(node.DisplayName, node.Children.Select(Draw).ToArray());
			treeNode.Tag = node;
			return treeNode;
		}

		private void Tree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			BaseNode selected = (BaseNode)e.Node.Tag;
			snapin.ResultViewConsole.Enabled.Clear();
			if (selected.OnSelectScopeEvent != null)
				selected.OnSelectScopeEvent(selected, new NodeEventArgs());
			resultPane.Controls.Clear();
			if (selected is FormNode)
			{
				Control view = ((FormNode)selected).UserControl;
				view.Dock = DockStyle.Fill;
				resultPane.Controls.Add(view);
			}
		}

		private void Tree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Button != MouseButtons.Right)
				return;
			tree.SelectedNode = e.Node;
			BaseNode node = (BaseNode)e.Node.Tag;
			ContextMenuStrip menu = new ContextMenuStrip();
			foreach (MenuItem item in node.TaskMenuItems)
			{
				MenuItem command = item;
				menu.Items.Add(item.Text, null, delegate { command.Handler(node, node); Redraw(); });
			}
			if (snapin.ResultViewConsole.Enabled.Contains(MMC_CONSOLE_VERB.MMC_VERB_DELETE))
				menu.Items.Add("Delete", null, delegate { node.OnDeleteEvent(node, new NodeEventArgs()); Redraw(); });
			menu.Show(tree, e.Location);
		}
	}
}
