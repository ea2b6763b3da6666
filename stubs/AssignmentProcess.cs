// Stand-in for the DSM back-end's assignment process: the contract the program calls, and a service
// that keeps the assignments in an XML file named by DSM_STORE, else assignments.xml beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using ISFS.Client.DSM.Business.Contracts.Entities;

namespace ISFS.Client.DSM.Business.Contracts.Processes
{
    /// <summary>
    /// The back-end operations on service assignments.
    /// </summary>
    public interface IAssignmentProcess
    {
        /// <summary>
        /// Returns every stored assignment, attachments included.
        /// </summary>
        List<IAssignment> GetAllAssignmentsWithAttachments();

        /// <summary>
        /// Stores the assignment, replacing the one with the same identifier or adding it.
        /// </summary>
        void AddUpdateAssignment(IAssignment assignment);
    }

    /// <summary>
    /// The assignment process over an XML file; each read gives new objects.
    /// </summary>
    public class AssignmentStore : IAssignmentProcess
    {
        private static readonly XmlSerializer _serializer = new XmlSerializer(typeof(List<Assignment>), new XmlRootAttribute("Assignments"));

        private static string StorePath
        {
            get { return Environment.GetEnvironmentVariable("DSM_STORE") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "assignments.xml"); }
        }

        /// <inheritdoc />
        public List<IAssignment> GetAllAssignmentsWithAttachments()
        {
            return Read().ConvertAll<IAssignment>(x => x);
        }

        /// <inheritdoc />
        public void AddUpdateAssignment(IAssignment assignment)
        {
            var assignments = Read();
            var index = assignments.FindIndex(x => x.CSAAssignmentIdentifier == assignment.CSAAssignmentIdentifier);
            if (index >= 0)
                assignments[index] = (Assignment)assignment;
            else
                assignments.Add((Assignment)assignment);

            using (var stream = File.Create(StorePath))
            {
                _serializer.Serialize(stream, assignments);
            }
        }

        private static List<Assignment> Read()
        {
            if (!File.Exists(StorePath))
                return new List<Assignment>();

            using (var stream = File.OpenRead(StorePath))
            {
                return (List<Assignment>)_serializer.Deserialize(stream);
            }
        }
    }
}
