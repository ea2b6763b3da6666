/*
 * Tests the view model against the XML-file assignment store. The constructor points DSM_STORE at
 * a fresh temporary file and seeds assignments A to D through the proxy, and Dispose deletes that
 * file. Save and Stored go through the same proxy, so each one reads the whole file and, for a
 * save, writes it all back. The tests cover listing, the two filters, XML shown on selection,
 * change notices, and the reload after each command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ISFS.Client.DSM.Business.Contracts.Entities;
using ISFS.Client.DSM.Business.Contracts.Processes;
using ISFS.Service.Proxy;
using ServiceAssignmentUpdater.ViewModels;
using Xunit;

namespace ServiceAssignmentUpdater.Tests
{
    /// <summary>
    /// The view model's jobs against the DSM back-end stand-in. One class, so the tests that share
    /// DSM_STORE run one at a time.
    /// </summary>
    public class ServiceDocumentsViewModelTests : IDisposable
    {
        private static readonly string _newLine = Environment.NewLine;

        /// <summary>
        /// The GUID gives each test instance its own file, so writes from one test never reach
        /// another.
        /// </summary>
        private readonly string _store = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

        public ServiceDocumentsViewModelTests()
        {
            // This is set before the first Save, since StorePath reads the variable on every
            // access.
            Environment.SetEnvironmentVariable("DSM_STORE", _store);
            Save("A", "I", new byte[] { 1 }, "<a><b>1</b></a>", "<c><d /></c>");
            Save("B", "i", new byte[0], "<a>", null);
            Save("C", "C", null, "<a />", "<c />");
            Save("D", "C", new byte[] { 2 }, "<a />", "<c />");
        }

        public void Dispose()
        {
            File.Delete(_store);
        }

        private static IProxy<IAssignmentProcess> Process()
        {
            // Each call builds a new AssignmentStore. The store keeps no state of its own, so
            // every call sees the file as it now is.
            return DSMInterop.Proxy.Current.Factory.CreateProxy<IAssignmentProcess>();
        }

        private static void Save(string id, string code, byte[] signature, string xml, string csaXml)
        {
            var assignment = new Assignment
            {
                CSAAssignmentIdentifier = id,
                AssignmentStatus = new AssignmentStatus { Code = code, Description = "Status " + code },
                CustomerSignature = signature,
                AssignmentXml = xml,
                CSAXml = csaXml
            };
            // BeginCall runs the call and then the empty callback on this thread, so the file is
            // written before Save returns.
            Process().BeginCall(x => x.AddUpdateAssignment(assignment), () => { });
        }

        private static IAssignment Stored(string id)
        {
            // Single throws if the identifier is absent or repeated. Saving replaces by
            // identifier, so repeats do not occur.
            return Process().Call(x => x.GetAllAssignmentsWithAttachments()).Single(x => x.CSAAssignmentIdentifier == id);
        }

        private static string Ids(ServiceDocumentsViewModel vm)
        {
            // Replacing keeps an assignment's position and a new one is appended, so the list
            // stays in file order.
            return string.Join(",", vm.Assignments.Select(x => x.AssignmentId));
        }

        [Fact]
        public void ListsEveryStoredAssignment()
        {
            var vm = new ServiceDocumentsViewModel();

            Assert.Equal("A,B,C,D", Ids(vm));
            Assert.Equal("Status I", vm.Assignments[0].Status);
            // Both an empty signature (B) and a null one (C) are expected to count as unsigned.
            Assert.Equal(new[] { true, false, false, true }, vm.Assignments.Select(x => x.CustomerSigned));
        }

        [Fact]
        public void FiltersInProcessAndCustomerSignedAndBoth()
        {
            var vm = new ServiceDocumentsViewModel();

            vm.ShowInProgressOnly = true;
            // B is included, so its lowercase i is expected to count as in process too.
            Assert.Equal("A,B", Ids(vm));
            vm.ShowInProgressOnly = false;
            vm.ShowCustomerSignedOnly = true;
            Assert.Equal("A,D", Ids(vm));
            vm.ShowInProgressOnly = true;
            // The filters combine: A is the only one in both {A,B} and {A,D}.
            Assert.Equal("A", Ids(vm));
        }

        [Fact]
        public void SelectingShowsIndentedXmlAndDeselectingClearsIt()
        {
            var vm = new ServiceDocumentsViewModel();

            vm.SelectedAssignment = vm.Assignments[0];
            // The assignment XML is expected to come back indented by two spaces with the platform
            // newline.
            Assert.Equal("<a>" + _newLine + "  <b>1</b>" + _newLine + "</a>", vm.SelectedAssignmentTempAssignmentXml);
            Assert.Equal("<c>" + _newLine + "  <d />" + _newLine + "</c>", vm.SelectedAssignmentTempCsaXml);
            Assert.True(vm.CanModifySelectedItem);

            vm.SelectedAssignment = vm.Assignments[1];
            // Text that does not parse, such as this, is expected unchanged, and null CSA XML is
            // expected as an empty string.
            Assert.Equal("<a>", vm.SelectedAssignmentTempAssignmentXml);
            Assert.Equal(string.Empty, vm.SelectedAssignmentTempCsaXml);

            vm.SelectedAssignment = null;
            Assert.Null(vm.SelectedAssignmentTempAssignmentXml);
            Assert.Null(vm.SelectedAssignmentTempCsaXml);
            Assert.False(vm.CanModifySelectedItem);
        }

        [Fact]
        public void TempXmlChangesAreRaisedOnSelectingAndOnSaving()
        {
            var vm = new ServiceDocumentsViewModel();
            var expected = new HashSet<string> { nameof(vm.SelectedAssignmentTempAssignmentXml), nameof(vm.SelectedAssignmentTempCsaXml) };
            var raised = new HashSet<string>();
            vm.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);

            vm.SelectedAssignment = vm.Assignments[0];
            // Subset passes when both expected names are among the raised ones; other names may
            // also appear.
            Assert.Subset(raised, expected);

            raised.Clear();
            // Nothing was edited, so this saves the same text and must still raise both names.
            vm.UpdateAssignmentXmlCommand.Execute(null);
            Assert.Subset(raised, expected);
        }

        [Fact]
        public void UpdateAssignmentCommandRemovesTheSignatureAndReloads()
        {
            var vm = new ServiceDocumentsViewModel();
            var selected = vm.Assignments[0];
            vm.SelectedAssignment = selected;

            vm.UpdateAssignmentCommand.Execute(null);

            // Updating leaves the stored signature null, not empty.
            Assert.Null(Stored("A").CustomerSignature);
            Assert.Null(vm.SelectedAssignment);
            Assert.DoesNotContain(selected, vm.Assignments);
            // After the reload the list holds new objects, so the old item is gone, the selection
            // is cleared and A shows as unsigned.
            Assert.False(vm.Assignments[0].CustomerSigned);
        }

        [Fact]
        public void UpdateAssignmentXmlCommandSavesTheEditedXmlAndReloads()
        {
            var vm = new ServiceDocumentsViewModel();
            var selected = vm.Assignments[2];
            vm.SelectedAssignment = selected;
            vm.SelectedAssignmentTempAssignmentXml = "<a>edited</a>";
            vm.SelectedAssignmentTempCsaXml = "<c>edited</c>";

            vm.UpdateAssignmentXmlCommand.Execute(null);

            Assert.Equal("<a>edited</a>", Stored("C").AssignmentXml);
            Assert.Equal("<c>edited</c>", Stored("C").CSAXml);
            Assert.DoesNotContain(selected, vm.Assignments);
            Assert.Equal("A,B,C,D", Ids(vm));
        }

        [Fact]
        public void DisregardAndCommandsWithNothingSelectedOnlyReload()
        {
            var vm = new ServiceDocumentsViewModel();
            var selected = vm.Assignments[0];
            vm.SelectedAssignment = selected;
            vm.SelectedAssignmentTempAssignmentXml = "<a>edited</a>";

            // Disregard keeps the stored XML unchanged but still reloads the list.
            vm.DisregardAssignmentXmlCommand.Execute(null);

            Assert.Equal("<a><b>1</b></a>", Stored("A").AssignmentXml);
            Assert.DoesNotContain(selected, vm.Assignments);

            vm.SelectedAssignment = null;
            // E goes straight into the file after the list was loaded, so it can only appear
            // through a reload.
            Save("E", "I", new byte[] { 3 }, "<a />", "<c />");
            vm.UpdateAssignmentCommand.Execute(null);
            Assert.Equal("A,B,C,D,E", Ids(vm));
            vm.UpdateAssignmentXmlCommand.Execute(null);
            Assert.Equal("A,B,C,D,E", Ids(vm));
            // With nothing selected the command changed nothing stored, so E keeps its signature.
            Assert.NotNull(Stored("E").CustomerSignature);
        }
    }
}
