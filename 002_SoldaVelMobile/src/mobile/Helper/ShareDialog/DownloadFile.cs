/*
 * Fetches report, fiche and collection documents from the reports worker as Base64 text, writes
 * the decoded bytes to a named file in a given folder, and shares a saved file through the
 * platform's share mechanism. The three download methods run the same sequence: show the busy
 * indicator, await the worker call, decode the payload, choose an extension from the file type,
 * copy the bytes into the file in fixed-size chunks, then confirm the file exists on disk. Each
 * return path in these methods hides the indicator again, and a failed worker result also shows
 * the result's message.
 */
using Acr.UserDialogs;
using SoldaVel.EntityMain.Report;
using SoldaVel.Mobile;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Worker;
using SoldaVel.Mobile.Worker.Reports;
using PCLStorage;
using Syncfusion.SfBusyIndicator.XForms;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Device = Xamarin.Forms.Device;

using IPath = System.IO.Path;
using Xamarin.Forms;
using SoldaVel.EntityMain.Report.FichePrint;
using SoldaVel.EntityMain.Report.Collection;
using Rg.Plugins.Popup.Extensions;
using SoldaVel.Mobile.Services;

namespace SoldaVel.Mobile.Helper.ShareDialog
{
    /// <summary>
    /// The class declares no fields of its own, so its methods keep no state between calls and can
    /// be called independently.
    /// </summary>
    public class DownloadFile : WorkerBase
    {
        /// <summary>
        /// Asks the ISharePath implementation registered with the DependencyService for its folder
        /// path.
        /// </summary>
        public string GetSharePath()
        {
            try
            {
                return DependencyService.Get<ISharePath>().FolderPath();
            }
            catch (Exception ex)
            {
                // Any exception leads to an empty string instead of an error, including the null
                // reference raised when no implementation is registered, so callers must handle
                // that case.
                return "";
            }
        }

        /// <summary>
        /// Returns true only when the worker reports success and the written file is found
        /// afterwards; a null result, a failed result or a file that is not found after writing all
        /// give false.
        /// </summary>
        public async Task<bool> DownloadFilesForReport(SfBusyIndicator indicator, eReportParameter Parameters,string Folder )
        {
            using (wReports w = new wReports())
            {
                // The indicator stays visible until one of the return paths below hides it.
                sData.showIndicator(indicator);
                // The worker call carries the report parameters, and the result's ReturnData is
                // read as Base64 text of the file contents.
                eOperationResult<string> downloadResult = await w.sendEmail(Parameters);
                if (downloadResult != null)
                {
                     if (downloadResult.IsSucceeded)
                    {
                        // Invalid Base64 throws FormatException here, before any folder or file is
                        // touched.
                        byte[] servicesArray = Convert.FromBase64String(downloadResult.ReturnData.ToString());
                        // Maps "PDF" to ".pdf" and "EXCEL" to ".xlsx"; any other value, including
                        // different casing such as "pdf", leaves the name without an extension.
                        string type = Parameters.FileType == "PDF" ? ".pdf" : Parameters.FileType == "EXCEL" ? ".xlsx" : "";
                        // Example: Folder "/docs", ReportName "Sales" and FileType "EXCEL" give
                        // "/docs/Sales.xlsx"; this same full path is used to create the file and
                        // to check for it afterwards.
                        string FileName = IPath.Combine(Folder,Parameters.ReportName+type);
                        if (servicesArray != null)
                        {
                            // Resolves Folder through PCLStorage; the file is then created inside
                            // the returned folder.
                            IFolder dataFolder = await PCLStorage.FileSystem.Current.GetFolderFromPathAsync(Folder);
                            using (Stream ms = new MemoryStream(servicesArray))
                            {
                                // ReplaceExisting overwrites an earlier download with the same
                                // report name rather than failing or choosing another name.
                                IFile File = await dataFolder.CreateFileAsync(FileName, CreationCollisionOption.ReplaceExisting);
                                using (var fileStream = await File.OpenAsync(PCLStorage.FileAccess.ReadAndWrite))
                                {
                                    int size = 16384;
                                    byte[] data = new byte[16384];
                                    while (true)
                                    {
                                        // Copies in 16384-byte chunks until Read returns 0; a
                                        // 40000-byte payload is written as 16384, 16384 and 7232
                                        // bytes, then the fourth read returns 0 and ends the loop.
                                        size = ms.Read(data, 0, data.Length);

                                        if (size > 0) await fileStream.WriteAsync(data, 0, size);
                                        else break;
                                    }
                                    // Flushes before the stream is closed and disposed so that
                                    // buffered bytes are written before the existence check below.
                                    await fileStream.FlushAsync();
                                    fileStream.Close();
                                }
                            }

                            // Checks through System.IO rather than PCLStorage, on the combined
                            // path built above.
                            if (System.IO.File.Exists(FileName))
                            {
                                sData.hideIndicator(indicator);
                                return true;
                            }
                            else
                            {
                                sData.hideIndicator(indicator);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        sData.hideIndicator(indicator);
                        // Waits 50 ms after hiding the indicator, then shows the worker's failure
                        // message as a short message.
                        await Task.Delay(50);
                        sData.ShortMessage(downloadResult.Message);
                        return false;
                    }
                }
            }
            // Reached when the worker returns null, after the using block has disposed the worker
            // object.
            sData.hideIndicator(indicator);
            return false;
        }

        /// <summary>
        /// Same sequence as DownloadFilesForReport, but sends a fiche through EmailFiche and reads
        /// the file type and report name from the fiche's Parameters.
        /// </summary>
        public async Task<bool> DownloadFileForFiche(SfBusyIndicator indicator, eFichePrint Fiche, string Folder)
        {
            using (wReports w = new wReports())
            {
                sData.showIndicator(indicator);
                eOperationResult<eFichePrint> downloadResult = await w.EmailFiche(Fiche);
                if (downloadResult != null)
                {
                    if (downloadResult.IsSucceeded)
                    {
                        byte[] servicesArray = Convert.FromBase64String(downloadResult.ReturnData.ToString());
                        // Fiche.Parameters must be non-null, since both the extension here and the
                        // file name below are read from it.
                        string type = Fiche.Parameters.FileType == "PDF" ? ".pdf" : Fiche.Parameters.FileType == "EXCEL" ? ".xlsx" : "";
                        string FileName = IPath.Combine(Folder, Fiche.Parameters.ReportName + type);
                        if (servicesArray != null)
                        {
                            IFolder dataFolder = await PCLStorage.FileSystem.Current.GetFolderFromPathAsync(Folder);
                            using (Stream ms = new MemoryStream(servicesArray))
                            {
                                IFile File = await dataFolder.CreateFileAsync(FileName, CreationCollisionOption.ReplaceExisting);
                                using (var fileStream = await File.OpenAsync(PCLStorage.FileAccess.ReadAndWrite))
                                {
                                    int size = 16384;
                                    byte[] data = new byte[16384];
                                    while (true)
                                    {
                                        size = ms.Read(data, 0, data.Length);

                                        if (size > 0) await fileStream.WriteAsync(data, 0, size);
                                        else break;
                                    }
                                    await fileStream.FlushAsync();
                                    fileStream.Close();
                                }
                            }

                            if (System.IO.File.Exists(FileName))
                            {
                                sData.hideIndicator(indicator);
                                return true;
                            }
                            else
                            {
                                sData.hideIndicator(indicator);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        sData.hideIndicator(indicator);
                        await Task.Delay(50);
                        sData.ShortMessage(downloadResult.Message);
                        return false;
                    }
                }
            }
            sData.hideIndicator(indicator);
            return false;
        }

        
        /// <summary>
        /// Same sequence again for a collection print sent through EmailCollection, with the file
        /// type and report name read from the collection's Parameters.
        /// </summary>
        public async Task<bool> DownloadFileForCollection(SfBusyIndicator indicator, eCollectionPrint Collection, string Folder)
        {
            using (wReports w = new wReports())
            {
                sData.showIndicator(indicator);
                eOperationResult<eCollectionPrint> downloadResult = await w.EmailCollection(Collection);
                if (downloadResult != null)
                {
                    if (downloadResult.IsSucceeded)
                    {
                        byte[] servicesArray = Convert.FromBase64String(downloadResult.ReturnData.ToString());
                        string type = Collection.Parameters.FileType == "PDF" ? ".pdf" : Collection.Parameters.FileType == "EXCEL" ? ".xlsx" : "";
                        string FileName = IPath.Combine(Folder, Collection.Parameters.ReportName + type);
                        if (servicesArray != null)
                        {
                            IFolder dataFolder = await PCLStorage.FileSystem.Current.GetFolderFromPathAsync(Folder);
                            using (Stream ms = new MemoryStream(servicesArray))
                            {
                                IFile File = await dataFolder.CreateFileAsync(FileName, CreationCollisionOption.ReplaceExisting);
                                using (var fileStream = await File.OpenAsync(PCLStorage.FileAccess.ReadAndWrite))
                                {
                                    int size = 16384;
                                    byte[] data = new byte[16384];
                                    while (true)
                                    {
                                        size = ms.Read(data, 0, data.Length);

                                        if (size > 0) await fileStream.WriteAsync(data, 0, size);
                                        else break;
                                    }
                                    await fileStream.FlushAsync();
                                    fileStream.Close();
                                }
                            }

                            if (System.IO.File.Exists(FileName))
                            {
                                sData.hideIndicator(indicator);
                                return true;
                            }
                            else
                            {
                                sData.hideIndicator(indicator);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        sData.hideIndicator(indicator);
                        await Task.Delay(50);
                        sData.ShortMessage(downloadResult.Message);
                        return false;
                    }
                }
            }
            sData.hideIndicator(indicator);
            return false;
        }

        /// <summary>
        /// Opens the platform's share interface for the file at filePath, choosing the mechanism by
        /// runtime platform.
        /// </summary>
        public async Task ShareFile(string title, string filePath)
        {
            // The comparison is against the exact string "Android"; every other platform, such as
            // iOS, goes to the IShare branch.
            if(Device.RuntimePlatform=="Android")
            {
                // On Android the Xamarin.Essentials Share API sends the file with an empty title.
                await Share.RequestAsync(new ShareFileRequest
                {
                    Title = "",
                    File = new ShareFile(filePath)
                });
            }
            else
            {
                // Other platforms use the IShare implementation registered with the
                // DependencyService, waiting 100 ms before calling Show with two empty strings and
                // the file path.
                IShare share = DependencyService.Get<IShare>();
                await Task.Delay(100);
                await share.Show("", "", filePath);
            }
        }
    }
}
