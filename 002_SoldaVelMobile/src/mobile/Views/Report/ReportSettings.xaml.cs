/*
 * Saves the current report settings text as named .mrd design files in a local folder for each
 * company and report, and lists, deletes or reloads them. The constructor starts GetDesignFiles,
 * which resolves that folder and fills the list. The selection handler and the save handler both
 * rely on the folder and FileList that GetDesignFiles caches, and both call it again after each
 * change. Deleting maps a list entry back to its file by adding the .mrd extension again. Saving
 * turns the typed name into a file name by removing punctuation and mapping Turkish letters to
 * ASCII.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using PCLStorage;
using Syncfusion.SfBusyIndicator.XForms;
using System.Threading.Tasks;

namespace SoldaVel.Mobile.Views.Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportSettings : mCntPage
    {
        string _ReportName = "";
        /// <summary>
        /// Written unchanged into every design file this page saves.
        /// </summary>
        string _CurrentSettings = "";

        public ReportSettings(string ReportName, string CurrentSettings)
        {
            _ReportName = ReportName;
            _CurrentSettings = CurrentSettings;

            InitializeComponent();

            this.Title = "Rapor Ayarları";

            // This call is not awaited, so the constructor goes on and hides the indicator while
            // the folder is still being read; the list fills in when the task finishes.
            GetDesignFiles();

            sData.hideIndicator(indicator);
        }

        /// <summary>
        /// Set by GetDesignFiles. FileList is the folder's last listing and serves both the
        /// overwrite check and the delete lookup.
        /// </summary>
        IFolder reportFolder;
        IList<IFile> FileList;
        List<eDesignFile> designFileList;

        async Task GetDesignFiles()
        {
            // Opens or creates LocalStorage/<company>/Reports/<report name>, so a first visit
            // yields an empty list rather than a missing folder.
            reportFolder = await ((await (await FileSystem.Current.LocalStorage.CreateFolderAsync(sData.CompanyInfo(), CreationCollisionOption.OpenIfExists)).
                CreateFolderAsync("Reports", CreationCollisionOption.OpenIfExists)).
                CreateFolderAsync(_ReportName, CreationCollisionOption.OpenIfExists));

            FileList = await reportFolder.GetFilesAsync();

            designFileList = new List<eDesignFile>();
            foreach (var item in FileList)
            {
                // The display name is the text before the first dot, so "Sales.mrd" shows as
                // "Sales" and "Sales.v2.mrd" also shows as "Sales".
                designFileList.Add(new eDesignFile() { Name = item.Name.Split('.')[0], Path = item.Path });
            }

            lstFileList.ItemsSource = designFileList;
        }

        private async void lstFileList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null at the end raises this event again with null, and this
            // check ignores that call; the reset also lets the same row be chosen twice in a row.
            if (lstFileList.SelectedItem != null)
            {
                string action = "";

                action = await DisplayActionSheet("UYARI", "Vazgeç", null, "Düzenle", "Sil");

                var file = lstFileList.SelectedItem as eDesignFile;

                if (file != null)
                {
                    switch (action)
                    {
                        case "Sil":
                            if (await DisplayAlert("UYARI..", "Seçili dizayn silinecektir.Emin misiniz ?", "Sil", "Vazgeç"))
                            {
                                // List names have no extension, so it is added back to match the
                                // file name exactly in FileList.
                                file.Name += ".mrd";

                                sData.showIndicator(indicator);

                                var item = FileList.FirstOrDefault(s => s.Name == file.Name);

                                if (item != null)
                                {
                                    await item.DeleteAsync();
                                    await GetDesignFiles();

                                    sData.hideIndicator(indicator);
                                }
                            }
                            break;
                        case "Düzenle":
                            // With this name in the box, the next save targets the existing file
                            // and goes through the overwrite prompt.
                            txtReportName.Text = file.Name;

                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    sData.ShortMessage("Dizayn dosya bilgisine ulaşılmadı.");
                }

                lstFileList.SelectedItem = null;
            }
        }

        private async void saveButton_Clicked(object sender, EventArgs e)
        {
            sData.showIndicator(indicator);

            if (string.IsNullOrWhiteSpace(txtReportName.Text))
            {
                sData.hideIndicator(indicator);
                sData.ShortMessage("Rapor ismi boş bırakılamaz.");
                return;
            }

            // For example, "Satış Raporu 1" loses its spaces and has ş and ı mapped, giving
            // "SatisRaporu1", which is then saved as "SatisRaporu1.mrd".
            string fileName = txtReportName.Text.Replace(".", "").
                Replace("-", "").Replace(",", "").Replace(" ", "").Replace("/", "").
              Replace("?", "").Replace(":", "").Replace("*", "")
              .Replace(">", "").Replace("<", "").Replace("|", "").Replace(@"\", "").
              Replace("Ğ", "G").
              Replace("Ü", "U").
              Replace("Ş", "S").
              Replace("İ", "I").
              Replace("Ö", "O").
              Replace("Ç", "C").
              Replace("ğ", "g").
              Replace("ü", "u").
              Replace("ş", "s").
              Replace("ı", "i").
              Replace("ö", "o").
              Replace("ç", "c").Replace(".mrd", "");

            txtReportName.Text = fileName;

            fileName += ".mrd";

            bool isexist = false;

            // Compares against the listing from the last reload, so files changed by other means
            // since then are not seen.
            if (FileList != null && FileList.Count > 0)
            {
                for (int i = 0; i < FileList.Count; i++)
                {
                    if (FileList[i].Name == fileName)
                    {
                        isexist = true;
                    }
                }
            }

            if (isexist)
            {
                if (!await DisplayAlert("UYARI..", "Mevcut dizayn güncellenecektir.Emin misiniz ?", "Güncelle", "Vazgeç"))
                {
                    sData.hideIndicator(indicator);
                    return;
                }
            }

            // ReplaceExisting overwrites the file once the user has confirmed; a new name creates
            // the file instead.
            await (await reportFolder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting)).WriteAllTextAsync(_CurrentSettings);

            // Reloading refreshes FileList so the next overwrite check and delete see the new
            // file.
            await GetDesignFiles();

            txtReportName.Text = "";

            sData.hideIndicator(indicator);

            sData.ShortMessage("Rapor başarıyla kaydedildi.");
        }

        void showIndicator()
        {
            indicator.IsVisible = true;
            indicator.IsBusy = true;
        }

        void hideIndicator()
        {
            indicator.IsVisible = false;
            indicator.IsBusy = false;
        }
    }
}
