/*
 * Builds an MMC snap-in whose root scope node carries two task menu items and one child form node
 * that hosts the AuditConfig control. The About class supplies the snap-in's description and icon
 * resource names. The Connection Configuration handler copies edits from a dialog into the static
 * UtilAC settings, rewrites the endpoint and STS configuration, refreshes the proxy, relabels the
 * root node and re-initialises the hosted control. ConfigElement and EventType are plain data
 * holders, and ConfigElement equality looks only at the event type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ironring.Management.MMC;
using System.Runtime.InteropServices;
using System.Configuration;
using System.Diagnostics;
using MenuItem = Ironring.Management.MMC.MenuItem;
using ImageList = Ironring.Management.MMC.ImageList;
 

namespace MMCAuditConfig {
	/// <summary>
	/// Supplies the snap-in's About information: a description string and the embedded resource
	/// names of its main, open, closed and large icons.
	/// </summary>
	[Guid("D854C332-8DBB-4076-B66C-7F8AB25C7AF8")]
	[AboutSnapin(typeof(MMCAuditConfigSnapin))]
	public class MMCAuditConfigAbout : About
	{
		public MMCAuditConfigAbout()
		{
			Description   = "Audit Config";
			MainIconName  = "images.Main.ico";
			SmallOpenImageName   = "images.Open.ico";
			SmallClosedImageName = "images.Closed.ico";
			LargeImageName	= "images.Main.ico";
		}
	}	

	[Guid("AC76BEF8-89B3-4266-AB18-DA565D448D2B")]
	[SnapinIn("Audit Config", "Example Vendor", "1.0.0.0")]
	[ProgId("MMCConsoleAdminPack.MMCAuditConfig")]
    public class MMCAuditConfigSnapin : SnapinBase
	{
		private System.ComponentModel.IContainer components = null;
		protected ImageList m_SharedResultViewImages;
		string ConsoleName = "Audit Config";

        public MMCAuditConfigSnapin()
		{
			// Any exception during construction is shown in a message box and written to the debug
			// output rather than rethrown, so the snap-in is left with whatever was set up before
			// the failure.
			try{

				AddImage("MMCAuditConfig.images.Closed.ico");
				AddImage("MMCAuditConfig.images.Open.ico");
				AddImage("MMCAuditConfig.images.Happy.ico");
				AddImage("MMCAuditConfig.images.snapin.Ico");

				m_SharedResultViewImages = new ImageList();

				m_SharedResultViewImages.Add("MMCAuditConfig.images.ListView.ico");
				m_SharedResultViewImages.Add("MMCAuditConfig.images.ListViewDelete.ico");
				m_SharedResultViewImages.Add("MMCAuditConfig.images.snapin.Ico");



				// The same image list can be applied to all snapin nodes,
				// simply specifying it here once.
				BaseNode.DefaultResultPaneImages = m_SharedResultViewImages;

			
				// Configure Root node
				// -------------------
				BaseNode rootNode = new BaseNode(this);
				rootNode.Pasteable = true;
				// The label is computed from the current UtilAC server and port, and
				// ConnectionConfiguration recomputes it after those change.
				rootNode.DisplayName = DisplayName;
				rootNode.OnSelectScopeEvent	+= new NodeNotificationHandler(RootNode_OnSelect);
				rootNode.OnDeleteEvent		+= new NodeNotificationHandler(RootNode_OnDelete); 


				MenuItem connectionConfiguration  = new MenuItem("Connection Configuration", "Connection Configuration", new MenuCommandHandler(ConnectionConfiguration));
				MenuItem refresh  = new MenuItem("Refresh cache", "Refresh cache", new MenuCommandHandler(Refresh));
				
				rootNode.AddTaskMenuItem(connectionConfiguration);
				rootNode.AddTaskMenuItem(refresh);


                // The root must be assigned before CreateAuditConfigNode runs, because that method
                // attaches its child through this.RootNode.
                RootNode = rootNode;

				CreateAuditConfigNode();

				
				CreateMessagesNode();

			}catch (Exception ex){
				MessageBox.Show(ex.Message);
				Debug.WriteLine("Initialization exception - " + ex.ToString());
			}

		}
	   
        /// <summary>
        /// Builds the root label from the console name and the service endpoint, with a trailing
        /// space; for example, server "host" and port 8080 give "Audit Config(host:8080) ".
        /// </summary>
        private string DisplayName
        {
            get
            {
                return ConsoleName + "(" + UtilAC.ServiceEndpointServer + ":" + UtilAC.ServiceEndpointPort + ") ";
            }
        }


        protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}


		/// <summary>
		/// Task menu handler. The business object is seeded with the current endpoint and STS
		/// settings and edited by the dialog. Nothing is written back unless the dialog returns OK,
		/// and the dialog is disposed on both paths.
		/// </summary>
		protected void ConnectionConfiguration(object sender, BaseNode arg)
		{

			Common.BO bo = new Common.BO(UtilAC.ServiceEndpointServer, UtilAC.ServiceEndpointPort, UtilAC.STSServer, UtilAC.STSPort);
			Common.ConnectionConfigurationView connectionConfigurationDialog = new Common.ConnectionConfigurationView(bo);

			if (connectionConfigurationDialog.ShowDialog() == DialogResult.OK)
			{
                // All four settings are stored before the endpoints are replaced, the STS
                // configuration is written and the proxy is refreshed. SetConfigSTS receives the
                // new STS values directly.
                UtilAC.ServiceEndpointServer = bo.Server;
                UtilAC.ServiceEndpointPort = bo.Port;
                UtilAC.STSServer = bo.StsServer;
                UtilAC.STSPort = bo.StsPort;
                
                UtilAC.ReplaceEndpoints();
                
                Common.Util.SetConfigSTS(UtilAC.STSServer, UtilAC.STSPort, UtilAC.DllPath, "MMCAuditConfig.dll");
                UtilAC.RefreshProxy();
                // When the dialog asks for a restart, Application.Exit is requested; the lines
                // below still follow in this method.
                if (bo.Restart)
                    Application.Exit();

                connectionConfigurationDialog.Close();

                // Uses the recomputed DisplayName, so the root label now shows the new server and
                // port.
                RootNode.UpdateThisNode(DisplayName, null);

				// This calls the parameterless Refresh inherited from SnapinBase, not the
				// two-argument menu handler below.
				this.Refresh();
				RootNode.Snapin.Refresh();

                ((RootNode.Children[0] as FormNode).UserControl as AuditConfig).Init(true);
			}
			connectionConfigurationDialog.Dispose();
		}

		/// <summary>
		/// Adds the only child of the root, so it is Children[0], which ConnectionConfiguration
		/// casts to reach the hosted AuditConfig control.
		/// </summary>
		private void CreateAuditConfigNode(){
			FormNode auditConfigNode = new FormNode(this);
			auditConfigNode.DisplayName = "Audit Config";
			auditConfigNode.ControlType = typeof(AuditConfig);
			this.RootNode.AddChild(auditConfigNode);
		}

		/// <summary>
		/// Handler for the Refresh cache menu item: it refreshes the proxy only and leaves the node
		/// tree and labels unchanged.
		/// </summary>
		protected void Refresh(object sender, BaseNode arg)
		{
            UtilAC.RefreshProxy();
		}


		private void CreateMessagesNode()
		{
		}
		
 
		protected void RootNode_OnSelect(object sender, NodeEventArgs args)
		{
            BaseNode node = sender as BaseNode;
                         
            IConsoleVerb pConsoleVerb = null;
            // The verb interface comes from the result view console, and the refresh, properties
            // and delete verbs are enabled each time the root is selected.
            node.Snapin.ResultViewConsole.QueryConsoleVerb(out pConsoleVerb);
            pConsoleVerb.SetVerbState(MMC_CONSOLE_VERB.MMC_VERB_REFRESH, MMC_BUTTON_STATE.ENABLED, 1);
            pConsoleVerb.SetVerbState(MMC_CONSOLE_VERB.MMC_VERB_PROPERTIES, MMC_BUTTON_STATE.ENABLED, 1);
            pConsoleVerb.SetVerbState(MMC_CONSOLE_VERB.MMC_VERB_DELETE, MMC_BUTTON_STATE.ENABLED, 1);

		}

		protected void RootNode_OnDelete(object sender, NodeEventArgs e)
		{
			BaseNode node = sender as BaseNode;
			// Removes the node that raised the delete event, passing false to Remove.
			node.Remove(false);
		}
 
	
		protected void RootNode_OnSetToolbar(object sender, NodeEventArgs args)
		{
			// Create and initialize the toolbuttons
			SetToolbarArgs toolbarArgs = (SetToolbarArgs)args;

			if(toolbarArgs.Toolbar == null)
				return;

			if(toolbarArgs.bSelect)
				toolbarArgs.ControlBar.Attach(MMC_CONTROL_TYPE.TOOLBAR, toolbarArgs.Toolbar);
			else
				toolbarArgs.ControlBar.Detach(toolbarArgs.Toolbar);
		}

		protected void RootNode_OnToolbarCommand(object sender, NodeEventArgs args)
		{
			ToolbarCommandArgs toolbarArgs = (ToolbarCommandArgs)args;
			MessageBox.Show(string.Format("Toolbar button ¹ {0} pressed!",  Convert.ToString(toolbarArgs.verb)), "Node_OnToolbarCommandEvent");
		}
	}


    /// <summary>
    /// This class is used to describe a single configuration element.
    /// 
    /// EventType tells us what type of event this refers to.
    /// 
    /// MessageValidity holds the setting for this event type.
    /// </summary>
    public class ConfigElement
    {
        private int eventType;
        private int messageValidity;
        private bool selected = false;

        public int EventType
        {
            get { return eventType; }
            set { eventType = value; }
        }

        public int MessageValidity
        {
            get { return messageValidity; }
            set { messageValidity = value; }
        }

        public Boolean Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        /// <summary>
        /// The constructors chain down to the three-argument form, so any omitted value defaults to
        /// event type 0, validity 0 and not selected.
        /// </summary>
        public ConfigElement()
            : this(0)
        {
        }

        public ConfigElement(int eventType)
            : this(eventType, 0)
        {
        }

        
        public ConfigElement(int eventType, int messageValidity)
            : this(eventType, messageValidity, false)
        {
            
        }

        public ConfigElement(int eventType, int messageValidity, Boolean selected)
        {
            this.eventType = eventType;
            this.messageValidity = messageValidity;
            this.selected = selected;
        }

        # region Overrides of Object
        /// <summary>
        /// Overrides the object.Equals method.
        /// Used for comparing two ConfigElements to deem if they are equal or unequal.
        /// </summary>
        /// <param name="obj">An object to compare this object's type with.</param>
        /// <returns>
        /// True if the objects are equal.  This is done by checking the if
        /// the objects are of the same type, and if so, checking if the eventType
        /// variable is the same.
        /// 
        /// Returns false if the objects are not equal.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Null and non-ConfigElement objects are never equal. Beyond that, only the event type
            // is compared: ConfigElement(5, 10, true) equals ConfigElement(5) even though validity
            // and selection differ. As a result, List.Contains or IndexOf finds an element by its
            // event type alone.
            if (obj == null) return false;

            if (!(obj is ConfigElement)) return false;

            ConfigElement temp = obj as ConfigElement;

            if (temp.eventType != this.eventType) return false;

            return true;
        }
        #endregion
    }


    /// <summary>
    /// Simple class used for naming the event types.
    /// 
    /// The following properties:
    ///     EventTypeValue
    ///     EventTypeDisplayName
    /// are used to map raw event type values to a displayed value.
    /// </summary>
    public class EventType
    {
        /// <summary>
        /// Pairs a raw event type value with the text shown for it, letting a numeric
        /// ConfigElement.EventType be displayed by name.
        /// </summary>
        private int eventTypeValue;
        private string eventTypeDisplayName;


        public int EventTypeValue
        {
            get { return eventTypeValue; }
            set { eventTypeValue = value; }
        }

        public string EventTypeDisplayName
        {
            get { return eventTypeDisplayName; }
            set { eventTypeDisplayName = value; }
        }


        public EventType(int eventTypeValue, string eventTypeDisplayName)
        {
            this.eventTypeDisplayName = eventTypeDisplayName;
            this.eventTypeValue = eventTypeValue;
        }
    }

}
