using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Xml;
using ISFS.Core;
using ISFS.WPF.Core;
using ISFS.WPF.Core.ViewModels;
using ServiceAssignmentUpdater.Models;
using DSMInterop;
using ISFS.Service.Proxy;

namespace ServiceAssignmentUpdater.ViewModels
{
    /// <summary>
    /// The ViewModel representing the service assignment document.
    /// </summary>
    public class ServiceDocumentsViewModel : BaseViewModel
    {
        /// <summary>
        /// Construct a new ServiceDocumentsViewModel.
        /// </summary>
        public ServiceDocumentsViewModel()
        {
            ResetAssignments();
        }

        /// <summary>
        /// Returns the complete list of assignments.
        /// </summary>
        public ObservableCollection<AssignmentModel> Assignments { get; set; }

        /// <summary>
        /// The currently selected assignment.
        /// </summary>
        private AssignmentModel _selectedAssignment;

        /// <summary>
        /// Returns the currently selected assignment.
        /// </summary>
        public AssignmentModel SelectedAssignment
        {
            get { return _selectedAssignment;}
            set
            {
                _selectedAssignment = value;

                if (_selectedAssignment != null)
                {
                    // The temp XML fields follow the selection; their setters raise the change for
                    // the bound views.
                    SelectedAssignmentTempAssignmentXml = ToXml(_selectedAssignment.Assignment.AssignmentXml);
                    SelectedAssignmentTempCsaXml = ToXml(_selectedAssignment.Assignment.CSAXml);
                    CanModifySelectedItem = true;
                }
                else
                {
                    SelectedAssignmentTempAssignmentXml = null;
                    SelectedAssignmentTempCsaXml = null;
                    CanModifySelectedItem = false;
                }
            }
        }

        /// <summary>
        /// Is the current assignment allowed to be saved.
        /// </summary>
        private bool _canModifySelectedItem;

        /// <summary>
        /// Returns whether or not the current assignment can be saved.
        /// </summary>
        public bool CanModifySelectedItem
        {
            get { return _canModifySelectedItem; }
            set
            {
                _canModifySelectedItem = value;

                RaisePropertyChanged(() => CanModifySelectedItem);
            }
        }

        private bool _showInProgressOnly;

        /// <summary>
        /// Returns whether or not only 'In Process' service calls are shown.
        /// </summary>
        public bool ShowInProgressOnly
        {
            get { return _showInProgressOnly; }
            set
            {
                _showInProgressOnly = value;

                // Each filter change refetches every assignment from the service rather than
                // filtering the list already loaded.
                ResetAssignments();
            }
        }

        public bool ShowCustomerSignedOnly
        {
            get { return _showCustomerSignedOnly; }
            set
            {
                _showCustomerSignedOnly = value;

                ResetAssignments();
            }
        }

        /// <summary>
        /// The current service assignment XML.
        /// </summary>
        private string _selectedAssignmentTempAssignmentXml;

        /// <summary>
        /// Returns the current service assignment XML.
        /// </summary>
        public string SelectedAssignmentTempAssignmentXml
        {
            get { return _selectedAssignmentTempAssignmentXml; }
            set
            {
                _selectedAssignmentTempAssignmentXml = value;

                RaisePropertyChanged(() => SelectedAssignmentTempAssignmentXml);
            }
        }

        /// <summary>
        /// The current service csa XML
        /// </summary>
        private string _selectedAssignmentTempCsaXml;

        public string SelectedAssignmentTempCsaXml
        {
            get { return _selectedAssignmentTempCsaXml; }
            set
            {
                _selectedAssignmentTempCsaXml = value;

                RaisePropertyChanged(() => SelectedAssignmentTempCsaXml);
            }
        }

        /// <summary>
        /// Returns the ICommand representing a request to update the selected assignment
        ///     and remove any signatures.
        /// </summary>
        public ICommand UpdateAssignmentCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    if (SelectedAssignment != null)
                    {
                        // Clears the signature on the cached entity before saving; if the save
                        // fails, the local copy stays cleared until the list is rebuilt.
                        SelectedAssignment.Assignment.CustomerSignature = null;
                        UpdateSelectedAssignment();
                    }
                    else
                    {
                        ResetAssignments();
                    }
                });
            }
        }

        /// <summary>
        /// Returns the ICommand representing a request to update the selected assignment.
        /// </summary>
        public ICommand UpdateAssignmentXmlCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    if (SelectedAssignment != null)
                    {
                        // Copies the edited text back verbatim, including the indentation that
                        // ToXml added.
                        SelectedAssignment.Assignment.AssignmentXml = SelectedAssignmentTempAssignmentXml;
                        SelectedAssignment.Assignment.CSAXml = SelectedAssignmentTempCsaXml;

                        UpdateSelectedAssignment();
                    }
                    else
                    {
                        ResetAssignments();
                    }
                });
            }
        }

        /// <summary>
        /// Returns the ICommand representing a request to cancel actions on the current assignment
        /// </summary>
        public ICommand DisregardAssignmentXmlCommand
        {
            get
            {
                return new DelegateCommand(ResetAssignments);
            }
        }

        /// <summary>
        /// Update the currently selected assignment and reset the list.
        /// </summary>
        private void UpdateSelectedAssignment()
        {
            if (SelectedAssignment != null)
            {
                // Disables editing while the asynchronous save is in flight, so a second save
                // cannot start on the same entity.
                CanModifySelectedItem = false;
                IProxy<ISFS.Client.DSM.Business.Contracts.Processes.IAssignmentProcess> op = DSMInterop.Proxy.Current.Factory.CreateProxy<ISFS.Client.DSM.Business.Contracts.Processes.IAssignmentProcess>();
                op.BeginCall(x => x.AddUpdateAssignment(SelectedAssignment.Assignment), () =>
                {
                    // Runs when the call completes; the selection is cleared first so the list can
                    // be rebuilt without a stale selected item.
                    SelectedAssignment = null;

                    // The setter does not raise a change for SelectedAssignment, so the
                    // notification is raised here.
                    RaisePropertyChanged(() => SelectedAssignment);

                    ResetAssignments();
                });
            }
            else
            {
                ResetAssignments();
            }
        }

        private bool _showCustomerSignedOnly;

        /// <summary>
        /// Rebuilds the list.
        /// </summary>
        private void ResetAssignments()
        {
            if (Assignments == null)
                Assignments = new ObservableCollection<AssignmentModel>();

            // The same collection instance is kept and cleared so the ListView binding stays
            // attached; its setter raises no notification.
            Assignments.Clear();

            IProxy<ISFS.Client.DSM.Business.Contracts.Processes.IAssignmentProcess> op = DSMInterop.Proxy.Current.Factory.CreateProxy<ISFS.Client.DSM.Business.Contracts.Processes.IAssignmentProcess>();
            // This is a synchronous call that fetches every assignment, including attachments.
            var ret = op.Call(x => x.GetAllAssignmentsWithAttachments());

            if(ShowCustomerSignedOnly)
                ret = ret.Where(x => x.CustomerSignature != null && x.CustomerSignature.Length > 0).ToList();
            
            // Both filters combine as AND, so with both set only signed assignments whose status
            // code is "I" (any case) remain.
            if (ShowInProgressOnly)
                ret = ret.Where(x => x.AssignmentStatus.Code.Equals("I", StringComparison.OrdinalIgnoreCase)).ToList();

            Assignments.AddRange(ret.Select(x => new AssignmentModel {Assignment = x}));
        }
        
        /// <summary>
        /// Returns the string contents as a properly formatted xml document.
        /// </summary>
        private static string ToXml(string xml)
        {
            // A null value becomes an empty string, so saving without edits writes empty text
            // rather than null.
            if (xml == null) return string.Empty;

            // If parsing fails, the original text is returned unchanged so malformed XML can still
            // be viewed and edited.
            var retVal = xml;
            var ms = new System.IO.MemoryStream();
            // The writer and the reader must agree on the encoding. The writer emits UTF-16 with a
            // byte order mark, which StreamReader detects.
            var xmlOut = new XmlTextWriter(ms, System.Text.Encoding.Unicode);

            var x = new System.Xml.XmlDocument();

            try
            {
                x.LoadXml(xml);

                xmlOut.Formatting = System.Xml.Formatting.Indented;

                // Only the document content is written, so no extra XML declaration is added by
                // the writer itself.
                x.WriteContentTo(xmlOut);
                xmlOut.Flush();
                ms.Flush();
                // The stream is rewound so the reader starts from the beginning of the formatted
                // output.
                ms.Position = 0;

                var sr = new System.IO.StreamReader(ms);

                retVal = sr.ReadToEnd();
            }
            catch (XmlException)
            {
            }
            finally
            {
                // Cleanup errors are swallowed so they cannot hide the formatted result or the
                // fallback text.
                try
                {
                    ms.Close();
                    xmlOut.Close();
                }
                catch (Exception)
                {
                }
            }
            return retVal;
        }
    }
}
