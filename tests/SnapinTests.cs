/*
 * xUnit tests that drive the snap-in against the in-memory service hosted on a local port. xUnit
 * builds a new instance per test, so each test snapshots the config file and gets a fresh snapin.
 * Dispose puts the file back, resets the static port to 8080 and rebuilds the proxy, since
 * UtilAC's state outlives a test. Tests run one at a time because they share that file, the static
 * state and the ports.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using Ironring.Management.MMC;
using MMCAuditConfig;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SnapinTests : IDisposable
{
	private static string configPath = Path.Combine(UtilAC.DllPath, "MMCAuditConfig.dll.config");
	private string config = File.ReadAllText(configPath);
	private MMCAuditConfigSnapin snapin = new MMCAuditConfigSnapin();

	public void Dispose()
	{
		File.WriteAllText(configPath, config);
		UtilAC.ServiceEndpointPort = 8080;
		UtilAC.RefreshProxy();
	}

	private ServiceHost Host(int port, params ConfigElement[] elements)
	{
		// The service runs as a single instance, so seeding it through SingletonInstance sets what
		// the snap-in will read.
		ServiceHost host = AuditConfigService.AuditConfigService.Open(port);
		((IAuditConfigService)host.SingletonInstance).SaveConfigElements(elements);
		return host;
	}

	private AuditConfig View
	{
		get { return (AuditConfig)((FormNode)snapin.RootNode.Children[0]).UserControl; }
	}

	private T Part<T>()
	{
		return View.Controls.OfType<T>().Single();
	}

	private string Rows()
	{
		// Cells are joined by spaces and rows by "|", giving for example "Warning True 7".
		return string.Join("|", Part<DataGridView>().Rows.Cast<DataGridViewRow>().Select(r => string.Join(" ", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))));
	}

	// Runs a task menu item of the root; answer acts on the dialog that it opens.
	private void Command(string text, Action<Form, TextBox[]> answer)
	{
		// If the command shows a modal dialog, the call below does not return until the dialog
		// closes. answer therefore runs from Application.Idle, raised by the dialog's message
		// loop, once the dialog is found. The removal after the call covers commands that open no
		// dialog, such as Refresh cache, where answer is null and is never called.
		EventHandler idle = null;
		idle = delegate
		{
			Form dialog = Application.OpenForms.OfType<Common.ConnectionConfigurationView>().FirstOrDefault();
			if (dialog == null)
				return;
			Application.Idle -= idle;
			answer(dialog, dialog.Controls[0].Controls.OfType<TextBox>().ToArray());
		};
		Application.Idle += idle;
		snapin.RootNode.TaskMenuItems.Single(i => i.Text == text).Handler(snapin, snapin.RootNode);
		Application.Idle -= idle;
	}

	[Fact]
	public void OpensWithRootAndView_SelectEnablesVerbs_DeleteRemovesRoot()
	{
		BaseNode root = snapin.RootNode;
		Assert.Equal("Audit Config(localhost:8080) ", root.DisplayName);
		Assert.Equal("Audit Config", root.Children[0].DisplayName);
		Assert.NotNull(View);
		root.OnSelectScopeEvent(root, null);
		Assert.Equal(3, snapin.ResultViewConsole.Enabled.Count);
		root.OnDeleteEvent(root, null);
		Assert.Null(snapin.RootNode);
	}

	[Fact]
	public void ViewShowsEveryEventTypeFromService_AndOnlyTheErrorWhenUnreachable()
	{
		// View is first built inside the using, so its constructor loads while the host is up.
		// Warning has value 2, so it is the row that gets the stored element.
		using (Host(8080, new ConfigElement(2, 7, true)))
			Assert.Equal("Error False 0|Warning True 7|Information False 0|SuccessAudit False 0|FailureAudit False 0", Rows());
		// The host is closed by now, so this reload fails, clears the rows and shows the error.
		View.Init(true);
		Assert.Equal("", Rows());
		Assert.NotEqual("", Part<Label>().Text);
	}

	[Fact]
	public void SaveSendsRows_AndValidityThatIsNotWholeIsRefused()
	{
		using (Host(8080))
		{
			DataGridView grid = Part<DataGridView>();
			// Row 4 is FailureAudit, column 1 is Selected, and column 2 is validity.
			grid[1, 4].Value = true;
			grid.CurrentCell = grid[2, 4];
			grid.BeginEdit(true);
			grid.EditingControl.Text = "abc";
			grid.EndEdit();
			Assert.Contains("whole number", Part<Label>().Text);
			Assert.Equal(0, grid[2, 4].Value);
			grid[2, 4].Value = 30;
			Part<Button>().PerformClick();
			View.Init(true);
			Assert.EndsWith("FailureAudit True 30", Rows());
		}
	}

	[Fact]
	public void ConnectionConfiguration_RefusesEmptyServer_CancelKeepsAll_OkRewritesRelabelsReloads()
	{
		bool refusedStaysOpen = false;
		Command("Connection Configuration", delegate(Form dialog, TextBox[] fields)
		{
			fields[0].Text = "";
			dialog.AcceptButton.PerformClick();
			refusedStaysOpen = dialog.DialogResult == DialogResult.None;
			fields[1].Text = "8081";
			dialog.CancelButton.PerformClick();
		});
		Assert.True(refusedStaysOpen);
		// The refused OK and the later Cancel leave both the label and the file as they were.
		Assert.Equal("Audit Config(localhost:8080) ", snapin.RootNode.DisplayName);
		Assert.Equal(config, File.ReadAllText(configPath));
		using (Host(8081, new ConfigElement(1, 5, true)))
		{
			Command("Connection Configuration", delegate(Form dialog, TextBox[] fields)
			{
				fields[1].Text = "8081";
				fields[2].Text = "sts2";
				dialog.AcceptButton.PerformClick();
			});
			Assert.Equal("Audit Config(localhost:8081) ", snapin.RootNode.DisplayName);
			Assert.StartsWith("Error True 5|", Rows());
		}
		// The accepted OK saved the new endpoint port and the new STS server into the config file.
		Assert.Contains("localhost:8081/AuditConfig", File.ReadAllText(configPath));
		Assert.Contains("\"sts2\"", File.ReadAllText(configPath));
	}

	[Fact]
	public void RefreshCacheUsesEndpointEditedInConfig()
	{
		// Only the file changes, and UtilAC's static port stays 8080, so the refresh must take the
		// endpoint from the file to reach the host on 8081.
		File.WriteAllText(configPath, config.Replace(":8080/", ":8081/"));
		using (Host(8081, new ConfigElement(1, 5, true)))
		{
			Command("Refresh cache", null);
			Assert.StartsWith("Error True 5|", Rows());
		}
	}
}
