/*
 * Builds a two-column table of labelled boxes from a BO and, on an accepted OK, copies the edits
 * back into that same object, so the caller sees them through its own reference. Invalid input
 * leaves DialogResult at None, which keeps a modal dialog open. Cancel closes with
 * DialogResult.Cancel and leaves the BO untouched.
 */
using System;
using System.Windows.Forms;

namespace Common
{
	// Edits the connection to the service and its security token server; bo is written on a valid OK.
	public class ConnectionConfigurationView : Form
	{
		private BO bo;
		private TableLayoutPanel table = new TableLayoutPanel();
		private TextBox server, port, stsServer, stsPort;
		private CheckBox restart;
		private Label message;

		public ConnectionConfigurationView(BO bo)
		{
			this.bo = bo;
			Text = "Connection Configuration";
			table.Dock = DockStyle.Fill;
			// With two columns, controls fill left to right: each label pairs with its box, the
			// checkbox with the message, and OK with Cancel. Callers find the four text boxes in
			// this order.
			table.ColumnCount = 2;
			Add(new Label(), "Server");
			server = Add(new TextBox(), bo.Server);
			Add(new Label(), "Port");
			port = Add(new TextBox(), bo.Port.ToString());
			Add(new Label(), "STS server");
			stsServer = Add(new TextBox(), bo.StsServer);
			Add(new Label(), "STS port");
			stsPort = Add(new TextBox(), bo.StsPort.ToString());
			restart = Add(new CheckBox(), "Restart");
			message = Add(new Label(), "");
			message.AutoSize = true;
			Button ok = Add(new Button(), "OK");
			ok.Click += new EventHandler(Ok_Click);
			Button cancel = Add(new Button(), "Cancel");
			cancel.DialogResult = DialogResult.Cancel;
			AcceptButton = ok;
			CancelButton = cancel;
			Controls.Add(table);
		}

		private T Add<T>(T control, string text) where T : Control
		{
			control.Text = text;
			table.Controls.Add(control);
			return control;
		}

		private void Ok_Click(object sender, EventArgs e)
		{
			// int.TryParse with default styles accepts surrounding spaces, so the ports need no
			// Trim, unlike the server names.
			int portNumber, stsPortNumber;
			if (server.Text.Trim() == "" || stsServer.Text.Trim() == ""
				|| !int.TryParse(port.Text, out portNumber) || !int.TryParse(stsPort.Text, out stsPortNumber))
				message.Text = "Give both servers, and both ports as numbers.";
			else
			{
				bo.Server = server.Text.Trim();
				bo.Port = portNumber;
				bo.StsServer = stsServer.Text.Trim();
				bo.StsPort = stsPortNumber;
				bo.Restart = restart.Checked;
				DialogResult = DialogResult.OK;
			}
		}
	}
}
