/*
 * Downloads a database package from the web service and installs it into a per-company folder in
 * local storage. TransferDatabase prepares the folders and empties the temp folder, then requests
 * the data and decodes it from base64. UnzipStream writes each archive entry into the temp folder
 * after IsInsideFolder checks its path. Only a complete extraction leads to the files being copied
 * over the company folder. Every failure, thrown or reported, comes back as a Failed result rather
 * than an exception.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Mim.Barcode;
using SoldaVel.EntityMain.CreateSQLITE;
using SoldaVel.EntityMain.Report;
using SoldaVel.EntityMain.Report.FichePrint;
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Services;
using SoldaVel.Mobile.Worker;
using PCLStorage;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.XForms.Buttons;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;
using ICSharpCode.SharpZipLib.Zip;

using Device = Xamarin.Forms.Device;

namespace SoldaVel.Mobile.Helper.TransferManager
{
    public class TransferFile : WorkerBase
    {
        public async Task<eOperationResult<eDataTransfer>> TransferDatabase(eDataTransfer Parameter, double Timeout)
        {
            eOperationResult<eDataTransfer> returnResult = null;
            // Service method name passed to ServiceObject.GetData to select the transfer on the
            // server.
            string MethodName = "Genel/DatabaseTransfer";

            // The company string names the root folder, so each company's files are kept in a
            // separate local folder.
            string CompanyInfo = sData.CompanyInfo();

            try
            {
                //Root Folder
                IFolder activeCompanyFolder = await PCLStorage.FileSystem.Current.LocalStorage.CreateFolderAsync(CompanyInfo, CreationCollisionOption.OpenIfExists);

                // Temp
                IFolder tempFolder = await activeCompanyFolder.CreateFolderAsync("TempFolder", CreationCollisionOption.OpenIfExists);

                // Reports Folder
                await activeCompanyFolder.CreateFolderAsync("Reports", CreationCollisionOption.OpenIfExists);
                // Emptying the temp folder first keeps files from an earlier or aborted transfer
                // out of the copy below.
                await Xamarin.Forms.DependencyService.Get<IDBFiles>().DeleteFiles(tempFolder.Path);

                ServiceObject<eDataTransfer> ws = new ServiceObject<eDataTransfer>();
                eOperationResult<eDataTransfer> webResult = await ws.GetData(Timeout, MethodName, Parameter);

                if (webResult.IsSucceeded)
                {
                    if (webResult.ReturnData != null)
                    {
                        // The payload must be base64 text; malformed text throws FormatException,
                        // which the catch turns into a Failed result carrying the exception text.
                        byte[] bytes = Convert.FromBase64String(webResult.ReturnData.ToString());
                        Stream ms = new MemoryStream(bytes);

                        bool UnzipResult = await UnzipStream(ms, tempFolder);
                        if (UnzipResult)
                        {
                            await Xamarin.Forms.DependencyService.Get<IDBFiles>().CopyFiles(tempFolder.Path, activeCompanyFolder.Path); ;
                            returnResult = new eOperationResult<eDataTransfer>(eOperationResultType.Succeeded, "", "Veritabanı güncellendi");
                        }
                        else
                            returnResult = new eOperationResult<eDataTransfer>(eOperationResultType.Failed, "Unzip file", "File extract error..");
                    }
                    else
                    {
                        returnResult = new eOperationResult<eDataTransfer>(eOperationResultType.Failed, "File Transfer", "Downloaded file empty.");
                    }
                }
                else
                {
                    returnResult = new eOperationResult<eDataTransfer>(eOperationResultType.Failed, "File Transfer", "Server download error.");
                }
            }
            catch (Exception ex)
            {
                returnResult = new eOperationResult<eDataTransfer>(eOperationResultType.Failed, "File Transfer", ex.ToString());
            }
            return returnResult;
        }

        private async Task<bool> UnzipStream(Stream stream, IFolder TempFolder)
        {
            try
            {
                if (stream != null)
                {
                    using (var s = new ZipInputStream(stream))
                    {
                        ZipEntry theEntry;
                        // Entries are read in archive order. Reading the stream returns data for
                        // the current entry only, until GetNextEntry advances.
                        while ((theEntry = s.GetNextEntry()) != null)
                        {
                            // A single entry that resolves outside the temp folder aborts the
                            // whole extraction with false, so nothing is copied.
                            if (!IsInsideFolder(TempFolder.Path, theEntry.Name))
                                return false;

                            IFile TempFile = await TempFolder.CreateFileAsync(theEntry.Name, CreationCollisionOption.ReplaceExisting);
                            using (var fileStream = await TempFile.OpenAsync(PCLStorage.FileAccess.ReadAndWrite))
                            {
                                int size = 16384;
                                byte[] data = new byte[16384];
                                while (true)
                                {
                                    // Read returns 0 at the end of the current entry, which ends
                                    // the loop. The initial value of size is never used.
                                    size = s.Read(data, 0, data.Length);

                                    if (size > 0) await fileStream.WriteAsync(data, 0, size);
                                    else break;
                                }
                                await fileStream.FlushAsync();
                                fileStream.Close();
                            }
                        }
                    }
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Any I/O or zip error is reported as false, which the caller turns into the "File
                // extract error.." result.
                return false;
            }
        }

        /// <summary>
        /// Resolves the entry against the folder and tests the full path's prefix. With folder
        /// "/x/Temp", entry "../a.db" resolves to "/x/a.db", which lacks the prefix "/x/Temp/", so
        /// the method returns false.
        /// </summary>
        private static bool IsInsideFolder(string folderPath, string entryName)
        {
            string basePath = System.IO.Path.GetFullPath(folderPath);
            // The trailing separator keeps a sibling such as "/x/TempOther" from matching the
            // prefix "/x/Temp".
            if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                basePath += System.IO.Path.DirectorySeparatorChar;
            string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath, entryName));
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }
    }
}
