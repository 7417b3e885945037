using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using ESRI.ArcGIS.esriSystem;

using BAInterfaces;
using dalraRa.Common;
using dalraRa.Repository;

namespace dalraRa.BAExtension
{
	/// <summary>
	/// Dialog for importing a zip file made by the export/backup dialog (ExportBackupPropertiesForm)
	/// into a project: the project's items go back to their places in the project's directory, the
	/// "Non project items" to theirs in the repository.
	/// </summary>
	public class ImportForm : System.Windows.Forms.Form
	{
		private const string NonProjectItems = "Non project items";
		private const string EmptyArchiveMark = "dump.bin";

		private IBAProject m_project;
		private TextBox textBox_ZipFile;
		private Button okButton;

		public ImportForm()
		{
			Utilities.InitUICulture();
			Text = RMW.GetStr("IDS_UNARCHIVE", this);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(400, 90);
			textBox_ZipFile = new TextBox { Name = "textBox_ZipFile", Location = new Point(12, 12), Size = new Size(340, 20) };
			Button openFolder = new Button { Name = "openFolder", Text = "...", Location = new Point(358, 10), Size = new Size(30, 23) };
			okButton = new Button { Name = "okButton", Text = RMW.GetStr("IDS_IMPORT", this), Location = new Point(232, 55), Size = new Size(75, 23) };
			Button cancelButton = new Button { Name = "cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(313, 55), Size = new Size(75, 23) };
			openFolder.Click += openFolder_Click;
			okButton.Click += okButton_Click;
			Controls.AddRange(new Control[] { textBox_ZipFile, openFolder, okButton, cancelButton });
			AcceptButton = okButton;
			CancelButton = cancelButton;
		}

		/// <summary>The project the items are restored into.</summary>
		public IBAProject Project
		{
			set { m_project = value; }
		}

		public string NameZipFile
		{
			get { return textBox_ZipFile.Text; }
			set { textBox_ZipFile.Text = value; }
		}

		private void openFolder_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog { Filter = "zip files (*.zip)|*.zip|All files (*.*)|*.*" })
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					textBox_ZipFile.Text = dialog.FileName;
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			string zipFile = textBox_ZipFile.Text.Trim();
			string error = zipFile == "" ? RMW.GetStr("IDS_FILENAME_CANT_BE_EMPTY", this)
				: !File.Exists(zipFile) ? RMW.GetStr("IDS_INVALID_ZIP_FILE", this) : null;
			try
			{
				if (error == null)
					Import(zipFile);
			}
			catch (Exception ex)
			{
				Logger.Trace(ex.ToString());
				error = RMW.GetStr("IDS_INVALID_ZIP_FILE", this) + ": " + ex.Message;
			}
			if (error != null)
			{
				MsgUtilities.ShowMessage(this.Handle, error, RMW.GetStr("IDS_BUSINESSANALYST", this), (int)MessageBoxIcon.Error);
				return;
			}
			this.DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Extracts the archive and copies its content into the project. The export's archive
		/// entries keep the path of its temporary folder: the folder holding the archived items is
		/// the first one down that has files (the export writes an empty dump.bin there when it has
		/// none).
		/// </summary>
		private void Import(string zipFile)
		{
			using (TempDirectory dir = new TempDirectory(true))
			{
				IZipArchive zip = new ZipArchiveClass();
				try
				{
					zip.OpenArchive(zipFile);
					zip.ExtractAll(dir.Path);
				}
				finally
				{
					zip.CloseArchive();
				}
				string root = dir.Path;
				while (Directory.GetFiles(root).Length == 0 && Directory.GetDirectories(root).Length == 1)
					root = Directory.GetDirectories(root)[0];
				if (Directory.GetFiles(root).Length == 0)
					throw new BAException("The archive holds no exported project.");

				string projectPath = ((BA9GxObject)m_project).FullPath;
				foreach (string file in Directory.GetFiles(root).Where(f => Path.GetFileName(f) != EmptyArchiveMark))
					File.Copy(file, Path.Combine(projectPath, Path.GetFileName(file)), true);
				foreach (string directory in Directory.GetDirectories(root))
				{
					string name = Path.GetFileName(directory);
					CopyDirectory(directory, name == NonProjectItems ? BARepository.HomePath : Path.Combine(projectPath, name));
				}
			}
		}

		private static void CopyDirectory(string source, string target)
		{
			Directory.CreateDirectory(target);
			foreach (string file in Directory.GetFiles(source))
				File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
			foreach (string directory in Directory.GetDirectories(source))
				CopyDirectory(directory, Path.Combine(target, Path.GetFileName(directory)));
		}
	}
}
