/*
 * Shows a grid row for each EventLogEntryType value, filled from the elements UtilAC.Proxy
 * returns, and sends all rows back on Save. Each row's Tag holds its EventType, which Save reads
 * back, and one status label reports load, save and edit errors.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace MMCAuditConfig
{
	// One row per event type, loaded from and saved to the audit configuration service.
	public class AuditConfig : UserControl
	{
		private DataGridView grid = new DataGridView();
		private Label status = new Label();

		public AuditConfig()
		{
			grid.Dock = DockStyle.Fill;
			grid.AllowUserToAddRows = false;
			grid.Columns.Add("EventType", "Event type");
			grid.Columns[0].ReadOnly = true;
			grid.Columns.Add(new DataGridViewCheckBoxColumn());
			grid.Columns[1].HeaderText = "Selected";
			grid.Columns.Add("MessageValidity", "Message validity");
			grid.Columns[2].ValueType = typeof(int);
			grid.DataError += new DataGridViewDataErrorEventHandler(Grid_DataError);
			Button save = new Button();
			save.Text = "Save";
			save.Dock = DockStyle.Bottom;
			save.Click += new EventHandler(Save_Click);
			status.Dock = DockStyle.Bottom;
			Controls.Add(grid);
			Controls.Add(save);
			Controls.Add(status);
			Init(false);
		}

		// clear drops the rows shown before, so a failed load shows none.
		public void Init(bool clear)
		{
			try
			{
				ConfigElement[] stored = UtilAC.Proxy.GetConfigElements();
				// Rows are cleared only after the service call returns, so a failed call keeps the
				// old rows unless clear is set.
				grid.Rows.Clear();
				foreach (EventLogEntryType type in Enum.GetValues(typeof(EventLogEntryType)))
				{
					EventType eventType = new EventType((int)type, type.ToString());
					// Array.IndexOf matches through ConfigElement's Equals, and with no match the
					// row gets a new element's values. For example, a stored (2, 7, true) fills
					// the Warning row as "Warning True 7".
					int index = Array.IndexOf(stored, new ConfigElement(eventType.EventTypeValue));
					ConfigElement element = index < 0 ? new ConfigElement(eventType.EventTypeValue) : stored[index];
					grid.Rows[grid.Rows.Add(eventType.EventTypeDisplayName, element.Selected, element.MessageValidity)].Tag = eventType;
				}
				status.Text = "";
			}
			catch (Exception ex)
			{
				if (clear)
					grid.Rows.Clear();
				// GetBaseException gives the innermost exception, so the label shows the root
				// cause rather than a wrapper.
				status.Text = ex.GetBaseException().Message;
			}
		}

		private void Save_Click(object sender, EventArgs e)
		{
			try
			{
				// The arguments run value, then validity from column 2, then Selected from column
				// 1, which is not the column order.
				UtilAC.Proxy.SaveConfigElements(grid.Rows.Cast<DataGridViewRow>().Select(row => new ConfigElement(
					((EventType)row.Tag).EventTypeValue, (int)row.Cells[2].Value, (bool)row.Cells[1].Value)).ToArray());
				status.Text = "Saved.";
			}
			catch (Exception ex)
			{
				status.Text = ex.GetBaseException().Message;
			}
		}

		private void Grid_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			// Typed text that cannot become an int, such as "abc", lands here, and CancelEdit
			// restores the cell's previous value.
			status.Text = "The message validity must be a whole number.";
			grid.CancelEdit();
		}
	}
}
