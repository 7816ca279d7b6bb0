/*
 * Shows one company slot in a list, with its code, its name, Edit and Sync buttons, and a status
 * line for extract and sync progress. The constructor used decides whether the slot holds an
 * existing company or starts empty. When the code box loads, the buttons are enabled from that
 * choice and from the company's CloudSync flag. Pressing Edit or Sync packs the slot index, the
 * company and the status TextBlock into a CompanyDetail and raises the matching event, so the
 * handler can write progress back into that slot.
 */
using IXLAVO.wsUploadFile;
using IWshRuntimeLibrary;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace IXLAVO.User_Controls
{
    /// <summary>
    /// Passed as the sender of EditButtonPressed and SyncButtonPressed. StatusDisplay is the slot's
    /// own TextBlock, so the handler can report progress into it.
    /// </summary>
    public class CompanyDetail
    {
        public int? ArrayIndex { get; set; }
        /// <summary>
        /// True when Edit was pressed on a slot with no company and Company was just built from the
        /// organisation and the code.
        /// </summary>
        public bool IsNewCompany { get; set; }
        public CompanyDefinition Company { get; set; }
        public TextBlock StatusDisplay { get; set; }
    }

    /// <summary>
    /// Interaction logic for ucCompany.xaml
    /// </summary>
    public partial class ucCompany : UserControl
    {
        #region Properties


        private string ApplicationPath => AppDomain.CurrentDomain.BaseDirectory;

        public event EventHandler EditButtonPressed;
        public event EventHandler SyncButtonPressed;

        public int? ArrayIndex { get; set; }
        public OrganisationDefinition Organisation { get; set; }
        public CompanyDefinition Company { get; set; }
        private int? CompanyCode { get; set; }
        /// <summary>
        /// True unless the four-argument constructor supplied a company; while it is true, the
        /// loaded handler disables both buttons.
        /// </summary>
        private bool DisplayEmpty { get; set; }



        #endregion
        #region Constructors
        /// <summary>
        /// Leaves CompanyCode null, so the code box will show an empty string.
        /// </summary>
        public ucCompany()
        {
            ArrayIndex = null;
            Organisation = null;
            DisplayEmpty = true;
            InitializeComponent();
        }

        public ucCompany(int arrayIndex, int companyCode, OrganisationDefinition organisation)
        {
            ArrayIndex = arrayIndex;
            CompanyCode = companyCode;
            Organisation = organisation;
            Company = null;
            DisplayEmpty = true;

            InitializeComponent();
        }

        public ucCompany(int arrayIndex, int companyCode, OrganisationDefinition organisation, CompanyDefinition company)
        {
            ArrayIndex = arrayIndex;
            CompanyCode = companyCode;
            Organisation = organisation;
            Company = company;
            DisplayEmpty = false;

            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Rebuilds the status line from scratch on each call. The bracketed text opens with the
        /// extract start time and then adds one part for each flag that is set: the live duration
        /// in italics while extracting, the finished extract time plus the live sync duration while
        /// uploading, and the full summary when complete.
        /// </summary>
        public void DisplayExtractStatus(bool InExtract, bool InUpload, bool ExtractComplete, string duration, DateTime? ExtractStartTime, DateTime? ExtractEndTime, DateTime? UploadStartTime, DateTime? UploadEndTime)
        {
            tbExtractStatus.Inlines.Clear();

            // Passing "CLEAR" as the duration, in any letter case, leaves the line empty, with no
            // brackets.
            if (duration.Equals("CLEAR", StringComparison.CurrentCultureIgnoreCase))
                return;

            // A null start time formats as an empty string here.
            tbExtractStatus.Inlines.Add(string.Format("[ {0:HH:mm} ", ExtractStartTime));

            if (InExtract)
            {
                Run e = new Run(string.Format(" Extract {0}", duration)) { FontStyle = FontStyles.Italic };
                tbExtractStatus.Inlines.Add(e);
            }

            if (InUpload)
            {
                TimeSpan ExtractDuration = new TimeSpan(); ;
                // Convert.ToDateTime turns a null time into DateTime.MinValue, so both ends must
                // be set for a meaningful duration. For example, 09:00:00 to 09:12:30 gives
                // 00h12m30s.
                ExtractDuration = Convert.ToDateTime(ExtractEndTime).Subtract(Convert.ToDateTime(ExtractStartTime));
                tbExtractStatus.Inlines.Add(string.Format(" Extract {0:00}h{1:00}m{2:00}s,", ExtractDuration.Hours, ExtractDuration.Minutes, ExtractDuration.Seconds));
                Run e = new Run(string.Format(" Sync {0}", duration)) { FontStyle = FontStyles.Italic };
                tbExtractStatus.Inlines.Add(e);
            }

            if (ExtractComplete)
            {
                TimeSpan ExtractDuration = new TimeSpan();
                TimeSpan UploadDuration = new TimeSpan();
                TimeSpan ProcessDuration = new TimeSpan();

                ExtractDuration = Convert.ToDateTime(ExtractEndTime).Subtract(Convert.ToDateTime(ExtractStartTime));
                // Sync time is shown as whole minutes and seconds, so an upload of 1h 10m 5s reads
                // as 70m05s.
                UploadDuration = Convert.ToDateTime(UploadEndTime).Subtract(Convert.ToDateTime(UploadStartTime));
                // Total time runs from extract start to upload end, so it includes any gap between
                // the two phases.
                ProcessDuration = Convert.ToDateTime(UploadEndTime).Subtract(Convert.ToDateTime(ExtractStartTime));

                // The clock time after "at" is the current time, not UploadEndTime.
                tbExtractStatus.Inlines.Add(string.Format(" Extract {0:00}h{1:00}m{2:00}s, Sync {3:#0}m{4:00}s, Done {5:00}h{6:#0}m{7:00}s at {8:HH:mm}", ExtractDuration.Hours, ExtractDuration.Minutes, ExtractDuration.Seconds, (int)UploadDuration.TotalMinutes, UploadDuration.Seconds, ProcessDuration.Hours, ProcessDuration.Minutes, ProcessDuration.Seconds, DateTime.Now));
            }
            tbExtractStatus.Inlines.Add(" ]");
        }

        private void txtCompanyCode_Loaded(object sender, RoutedEventArgs e)
        {
            // A null CompanyCode from the default constructor becomes an empty string.
            txtCompanyCode.Text = Convert.ToString(CompanyCode);

            if (Company != null)
            {
                txtCompanyName.Text = Company.CompanyName;

                // Companies with cloud sync turned off can be neither edited nor synced from this
                // slot.
                if (Company.CloudSync == false)
                {
                    btnEditCompany.IsEnabled = false;
                    btnSyncCompany.IsEnabled = false;
                }
                else
                {
                    // Points the company's export template at the irdbTemplates folder beside the
                    // executable, using the file name from the application settings; this is reset
                    // each time the control loads.
                    Company.AccountingIRDBExportTemplate = Path.Combine(ApplicationPath, @"irdbTemplates", IXLAVO.Properties.Settings.Default.IRDBTemplate);

                    btnEditCompany.IsEnabled = true;
                    btnSyncCompany.IsEnabled = true;
                }
            }
            else
            {
                // With no company there is nothing to sync; the Edit button is left unchanged
                // here.
                btnSyncCompany.IsEnabled = false;

            }

            // This check runs last, so for slots built without a company it overrides the
            // CloudSync choice above.
            if (DisplayEmpty == true)
            {
                btnEditCompany.IsEnabled = false;
                btnSyncCompany.IsEnabled = false;
            }



        }

        public void DisableButtons()
        {
            btnEditCompany.IsEnabled = false;
            btnSyncCompany.IsEnabled = false;
        }

        public void EnableButtons()
        {
            // Turns both buttons on regardless of CloudSync or DisplayEmpty.
            btnEditCompany.IsEnabled = true;
            btnSyncCompany.IsEnabled = true;
        }

        private void btnEditCompany_Click(object sender, RoutedEventArgs e)
        {
            CompanyDetail ucc = new CompanyDetail();

            // Clears the previous status before the edit handler takes over the TextBlock.
            tbExtractStatus.Text = null;
            ucc.ArrayIndex = ArrayIndex;
            ucc.StatusDisplay = tbExtractStatus;

            if (Company != null)
            {
                ucc.IsNewCompany = false;
                ucc.Company = Company;
            }
            else
            {
                // The new company is kept on this control, so a second Edit press passes it back
                // as an existing company instead of building another one.
                Company = new CompanyDefinition();
                Company.OrganisationID = Organisation.IROrganisationID;
                Company.OrganisationSerialKey = Organisation.OrganisationID;
                Company.CompanyCode = CompanyCode;

                ucc.IsNewCompany = true;
                ucc.Company = Company;
            }

            // The CompanyDetail, not the control, is passed as the sender.
            EditButtonPressed(ucc, EventArgs.Empty);
        }

        private void btnSyncCompany_Click(object sender, RoutedEventArgs e)
        {
            CompanyDetail ucc = new CompanyDetail();
            ucc.ArrayIndex = ArrayIndex;
            ucc.IsNewCompany = false;
            ucc.Company = Company;
            ucc.StatusDisplay = tbExtractStatus;

            // Unlike Edit, Sync does not clear the status line before raising its event.
            SyncButtonPressed(ucc, EventArgs.Empty);
        }
    }


}
