// Stand-in for the Ironring MMC .NET library: only the members that Snapin.cs and the console use.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Ironring.Management.MMC
{
	public delegate void NodeNotificationHandler(object sender, NodeEventArgs args);
	public delegate void MenuCommandHandler(object sender, BaseNode arg);

	public enum MMC_CONSOLE_VERB { MMC_VERB_REFRESH, MMC_VERB_PROPERTIES, MMC_VERB_DELETE }
	public enum MMC_BUTTON_STATE { ENABLED }
	public enum MMC_CONTROL_TYPE { TOOLBAR }

	public class NodeEventArgs : EventArgs
	{
	}

	public interface IControlbar
	{
		void Attach(MMC_CONTROL_TYPE type, object toolbar);
		void Detach(object toolbar);
	}

	public class SetToolbarArgs : NodeEventArgs
	{
		public object Toolbar;
		public bool bSelect;
		public IControlbar ControlBar;
	}

	public class ToolbarCommandArgs : NodeEventArgs
	{
		public int verb;
	}

	public class SnapinInAttribute : Attribute
	{
		public SnapinInAttribute(string name, string vendor, string version)
		{
		}
	}

	public class AboutSnapinAttribute : Attribute
	{
		public Type SnapinType;

		public AboutSnapinAttribute(Type snapinType)
		{
			SnapinType = snapinType;
		}
	}

	public class About
	{
		public string Description, MainIconName, SmallOpenImageName, SmallClosedImageName, LargeImageName;
	}

	public class ImageList : List<Icon>
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(string resourceName)
		{
			Add(new Icon(Assembly.GetCallingAssembly().GetManifestResourceStream(resourceName)));
		}
	}

	public class MenuItem
	{
		public string Text;
		public MenuCommandHandler Handler;

		public MenuItem(string text, string statusText, MenuCommandHandler handler)
		{
			Text = text;
			Handler = handler;
		}
	}

	public interface IConsoleVerb
	{
		void SetVerbState(MMC_CONSOLE_VERB verb, MMC_BUTTON_STATE state, int enable);
	}

	public class ResultViewConsole : IConsoleVerb
	{
		public List<MMC_CONSOLE_VERB> Enabled = new List<MMC_CONSOLE_VERB>();

		public void QueryConsoleVerb(out IConsoleVerb consoleVerb)
		{
			consoleVerb = this;
		}

		public void SetVerbState(MMC_CONSOLE_VERB verb, MMC_BUTTON_STATE state, int enable)
		{
			Enabled.Remove(verb);
			if (enable != 0)
				Enabled.Add(verb);
		}
	}

	public class SnapinBase : Control
	{
		private ImageList images = new ImageList();
		public readonly ResultViewConsole ResultViewConsole = new ResultViewConsole();
		public BaseNode RootNode;

		// Without it, Mono's service calls on the UI thread can time out.
		static SnapinBase()
		{
			WindowsFormsSynchronizationContext.AutoInstall = false;
		}

		public void AddImage(string resourceName)
		{
			images.Add(new Icon(GetType().Assembly.GetManifestResourceStream(resourceName)));
		}
	}

	public class BaseNode
	{
		public static ImageList DefaultResultPaneImages;
		public readonly SnapinBase Snapin;
		public string DisplayName;
		public bool Pasteable;
		public BaseNode Parent;
		public List<BaseNode> Children = new List<BaseNode>();
		public List<MenuItem> TaskMenuItems = new List<MenuItem>();
		public NodeNotificationHandler OnSelectScopeEvent, OnDeleteEvent;

		public BaseNode(SnapinBase snapin)
		{
			Snapin = snapin;
		}

		public void AddTaskMenuItem(MenuItem item)
		{
			TaskMenuItems.Add(item);
		}

		public void AddChild(BaseNode child)
		{
			child.Parent = this;
			Children.Add(child);
		}

		public void UpdateThisNode(string displayName, object data)
		{
			DisplayName = displayName;
		}

		public void Remove(bool refresh)
		{
			if (Parent != null)
				Parent.Children.Remove(this);
			else
				Snapin.RootNode = null;
		}
	}

	public class FormNode : BaseNode
	{
		private Control userControl;
		public Type ControlType;

		public FormNode(SnapinBase snapin) : base(snapin)
		{
		}

		public Control UserControl
		{
			get
			{
				if (userControl == null)
					userControl = (Control)Activator.CreateInstance(ControlType);
				return userControl;
			}
		}
	}
}
