/*
 * Fills company and user pickers from the local lorlarix database, then backs up or restores
 * report templates through a server service. Upload zips the selected company's local "Reports"
 * folder tree into "<company>.zip", Base64-encodes it and posts it to Report/SaveReportTemplate.
 * Load asks Report/LoadReportTemplate for the archive of a chosen source company and user, writes
 * the decoded bytes to "incoming.zip" and extracts them into the active company's local folder.
 * Both handlers check server connectivity first and report every outcome through
 * sData.ShortMessage. Picker entries and local folder names share the
 * "CompanyDatabase_CompanyNumber" format, so a picker selection maps directly to a folder name.
 */
using SoldaVel.EntityMain.Common.Company;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Services;
using SoldaVel.Mobile.SQLiteManager.lorlarix;
using PCLStorage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Report
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SaveLoadReport : CustomControls.mCntPage
	{
		public SaveLoadReport()
		{
			InitializeComponent();

			// Without an active user all pickers stay empty. Otherwise company entries are built
			// as database plus "_" plus number (database "ABC", number 3 gives "ABC_3"), and both
			// company pickers preselect the active user's company.
			if (sData.ActiveUser != null)
			{
				using (lorlarixLocalDB lorlarix = new lorlarixLocalDB())
				{
					List<eCompanyInfo> lstCompanies = lorlarix.geti2bMobileCompany();
					if (lstCompanies != null && lstCompanies.Count > 0)
					{
						for (int i = 0; i < lstCompanies.Count; i++)
						{
							pickerCompany.Items.Add(lstCompanies[i].CompanyDatabase + "_" + lstCompanies[i].CompanyNumber);

							pickerSourceCompany.Items.Add(lstCompanies[i].CompanyDatabase + "_" + lstCompanies[i].CompanyNumber);
						}

						var objSelectedCmp = lstCompanies.FirstOrDefault(d => d.ID == sData.ActiveUser.UserDetail.Company.ID);

						if (objSelectedCmp != null)
						{
							pickerCompany.SelectedItem = objSelectedCmp.CompanyDatabase + "_" + objSelectedCmp.CompanyNumber;

							pickerSourceCompany.SelectedItem = objSelectedCmp.CompanyDatabase + "_" + objSelectedCmp.CompanyNumber;
						}
					}

					var lstUsers = lorlarix.GetSysUsers();
					if (lstUsers != null && lstUsers.Count > 0)
					{
						for (int i = 0; i < lstUsers.Count; i++)
						{
							pickerUsers.Items.Add(lstUsers[i].Code);
						}

						// The users picker preselects the active user's own code.
						pickerUsers.SelectedItem = sData.ActiveUser.SysUser.Code;
					}
				}
			}
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private async void btnUploadReport_Clicked(object sender, EventArgs e)
		{
			var isServerConnected = await sData.isServerConnected();
			if (!isServerConnected)
			{
				sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
				return;
			}

			if (pickerCompany.SelectedItem == null)
			{
				sData.ShortMessage("İşlem başarısız.");
				return;
			}

			var ActCompany = pickerCompany.SelectedItem.ToString();

			IFolder activeCompanyFolder = await FileSystem.Current.LocalStorage.CreateFolderAsync(ActCompany, CreationCollisionOption.OpenIfExists);
			IFolder reportMain = await activeCompanyFolder.CreateFolderAsync("Reports", CreationCollisionOption.OpenIfExists);

			var allReports = await reportMain.GetFoldersAsync();
			// Only subfolders of Reports are counted, so a Reports folder that holds files but no
			// subfolders stops here.
			if (allReports == null || allReports.Count == 0)
			{
				sData.ShortMessage("Yedeklenecek rapor bulunamadı.");
				return;
			}

			// The archive sits in the company folder, outside Reports, so it is not zipped into
			// itself; ReplaceExisting overwrites the previous one.
			IFile zfile = await activeCompanyFolder.CreateFileAsync(ActCompany + ".zip", CreationCollisionOption.ReplaceExisting);

			var zStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(zfile.Path));
			try
			{
				// Level 9 is SharpZipLib's strongest compression.
				zStream.SetLevel(9);

				// Entry names are paths relative to the company folder: with root /x/ABC_3 and
				// file /x/ABC_3/Reports/R1/a.xml, the entry becomes /Reports/R1/a.xml.
				ZipFolder(activeCompanyFolder.Path, reportMain.Path, zStream);
				zStream.Finish();
				// Finish writes the zip central directory, and Close also closes the underlying
				// file, which must happen before the bytes are read back below.
				zStream.Close();

				// The whole archive is held in memory as Base64, roughly 4/3 of the zip size.
				string strBase64ZipData = Convert.ToBase64String(File.ReadAllBytes(zfile.Path));

				var sendData = new
				{
					ActCompany = ActCompany,
					CurrentUser = sData.ActiveUser.SysUser.Code,
					ReportFileData = strBase64ZipData
				};

				var result = await new ServiceObject<string>().GetData(120, "Report/SaveReportTemplate", sendData);

				if (result.IsSucceeded)
				{
					sData.ShortMessage("Yedekleme işlemi başarıyla tamamlandı.");
				}
				else
				{
					sData.ShortMessage(result.Message);
				}
			}
			catch (Exception)
			{
				sData.ShortMessage("İşlem başarısız.");
			}
		}

		/// <summary>
		/// Restore always targets the active user's company, looked up by ID, while
		/// pickerSourceCompany only names the remote archive to fetch. If that company is not
		/// found, the method ends without any message.
		/// </summary>
		private async void btnLoadReport_Clicked(object sender, EventArgs e)
		{
			var isServerConnected = await sData.isServerConnected();
			if (!isServerConnected)
			{
				sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
				return;
			}

			if (pickerSourceCompany.SelectedItem == null || pickerUsers.SelectedItem == null)
			{
				sData.ShortMessage("İşlem başarısız.");
				return;
			}

			using (var lorlarix = new lorlarixLocalDB())
			{
				var lstCompanies = lorlarix.geti2bMobileCompany();
				if (lstCompanies != null && lstCompanies.Count > 0)
				{
					var objSelectedCmp = lstCompanies.FirstOrDefault(d => d.ID == sData.ActiveUser.UserDetail.Company.ID);
					if (objSelectedCmp != null)
					{
						string ActCompany = objSelectedCmp.CompanyDatabase + "_" + objSelectedCmp.CompanyNumber.ToString();
						string RemoteRestoreCompany = pickerSourceCompany.SelectedItem.ToString();
						var SourceUser = pickerUsers.SelectedItem.ToString();

						IFolder localCompanyFolder = await FileSystem.Current.LocalStorage.CreateFolderAsync(ActCompany, CreationCollisionOption.OpenIfExists);

						var sendData = new
						{
							RemoteRestoreCompany = RemoteRestoreCompany,
							SourceUser = SourceUser
						};

						var TransferResult = await new ServiceObject<string>().GetData(120, "Report/LoadReportTemplate", sendData);

						if (TransferResult.IsSucceeded)
						{
							IFile fileZipTransfer = await localCompanyFolder.CreateFileAsync("incoming.zip", CreationCollisionOption.ReplaceExisting);
							try
							{
								// ReturnData must be a Base64 string; invalid text throws
								// FormatException and is reported by the catch below.
								byte[] dataTransfer = Convert.FromBase64String(TransferResult.ReturnData.ToString());
								File.WriteAllBytes(fileZipTransfer.Path, dataTransfer);
								await Task.Delay(100);

								// The trailing "/" makes the destination read as a folder path
								// inside UnZipp.
								UnZipp(fileZipTransfer.Path, localCompanyFolder.Path + "/");

								sData.ShortMessage("Geri yükleme işlemi başarıyla tamamlandı.");
							}
							catch (Exception)
							{
								sData.ShortMessage("İşlem başarısız.");
							}
						}
						else
						{
							sData.ShortMessage(TransferResult.Message);
						}
					}
				}
			}
		}

		/// <summary>
		/// Recurses depth-first, adding every subfolder's files before the files of the current
		/// folder.
		/// </summary>
		void ZipFolder(string RootFolder, string CurrentFolder, ICSharpCode.SharpZipLib.Zip.ZipOutputStream zStream)
		{
			string[] SubFolders = Directory.GetDirectories(CurrentFolder);
			foreach (string Folder in SubFolders)
				ZipFolder(RootFolder, Folder, zStream);

			// When CurrentFolder equals RootFolder this yields just "/", and the Length > 1 checks
			// here and in AddFileToZip treat that as having no prefix.
			string relativePath = CurrentFolder.Substring(RootFolder.Length) + "/";
			if (relativePath.Length > 1)
			{
				ICSharpCode.SharpZipLib.Zip.ZipEntry dirEntry;
				dirEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(relativePath);
				dirEntry.DateTime = DateTime.Now;
			}

			string[] Files = Directory.GetFiles(CurrentFolder);
			foreach (string file in Files)
				AddFileToZip(zStream, relativePath, file);
		}

		private void AddFileToZip(ICSharpCode.SharpZipLib.Zip.ZipOutputStream zStream, String relativePath, string file)
		{
			byte[] buffer = new byte[4096];
			// Prefix "/Reports/R1/" and file ".../a.xml" give "/Reports/R1/a.xml", while prefix
			// "/" gives just "a.xml".
			string fileRelativePath = (relativePath.Length > 1 ? relativePath : string.Empty) + Path.GetFileName(file);

			ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(fileRelativePath);
			entry.DateTime = DateTime.Now;

			zStream.PutNextEntry(entry);

			using (FileStream fs = File.OpenRead(file))
			{
				int sourceBytes;
				// The last Read returns 0, and writing 0 bytes changes nothing, so the loop then
				// ends.
				do
				{
					sourceBytes = fs.Read(buffer, 0, buffer.Length);
					zStream.Write(buffer, 0, sourceBytes);
				} while (sourceBytes > 0);
			}
		}

		/// <summary>
		/// srcDirPath is opened as a zip file, and each entry is written beneath destDirPath.
		/// </summary>
		public void UnZipp(string srcDirPath, string destDirPath)
		{
			ICSharpCode.SharpZipLib.Zip.ZipInputStream inputStream = null;
			FileStream fileOutputStream = null;

			try
			{
				if (!Directory.Exists(destDirPath))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(destDirPath));
				}

				string baseFullPath = Path.GetFullPath(destDirPath);
				// Appending the separator makes the prefix test match whole folder names, so base
				// "/d/ABC_3/" does not match "/d/ABC_30/x".
				if (!baseFullPath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
				{
					baseFullPath += Path.DirectorySeparatorChar;
				}

				inputStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(File.OpenRead(srcDirPath));
				ICSharpCode.SharpZipLib.Zip.ZipEntry zipEntry;
				while ((zipEntry = inputStream.GetNextEntry()) != null)
				{
					string entryFullPath = Path.GetFullPath(Path.Combine(baseFullPath, zipEntry.Name));
					// An entry resolving outside the base, for example through "..", aborts
					// extraction with an exception, and files written before it remain on disk.
					if (!entryFullPath.StartsWith(baseFullPath, StringComparison.Ordinal))
					{
						throw new InvalidDataException("Zip entry is outside of the target folder: " + zipEntry.Name);
					}

					string directoryName = Path.GetDirectoryName(entryFullPath);

					// Parent folders are created per entry because an entry's folder may not have
					// appeared as its own directory entry.
					if (!Directory.Exists(directoryName))
					{
						Directory.CreateDirectory(directoryName);
					}


					// Directory entries only produce folders and write no data.
					if (!zipEntry.IsDirectory)
					{
						fileOutputStream = File.Create(entryFullPath);

						int size = 2048;
						byte[] data = new byte[size];
						// Read returns 0 once the current entry is exhausted, and GetNextEntry
						// then moves on to the next one.
						while ((size = inputStream.Read(data, 0, data.Length)) > 0)
						{
							fileOutputStream.Write(data, 0, size);
						}

						// Each file is closed as soon as it is written, and finally closes the
						// last one again if an exception interrupts the loop.
						fileOutputStream.Close();
					}
				}
			}
			catch (System.Threading.ThreadAbortException)
			{
				return;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Close Input Stream
				if (inputStream != null)
					inputStream.Close();
				// Close Output Stream
				if (fileOutputStream != null)
					fileOutputStream.Close();
			}
		}
	}
}
