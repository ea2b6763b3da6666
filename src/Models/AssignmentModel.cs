using ISFS.Client.DSM.Business.Contracts.Entities;

namespace ServiceAssignmentUpdater.Models
{
    /// <summary>
    /// Wraps an Assignment entity for display in the list.
    /// </summary>
    public class AssignmentModel
    {
        /// <summary>
        /// Returns the underlying Assignment entity.
        /// </summary>
        public IAssignment Assignment { get; set; }

        /// <summary>
        /// Returns the Assignment Id.
        /// </summary>
        public string AssignmentId
        {
            get { return Assignment.CSAAssignmentIdentifier;}
        }

        /// <summary>
        /// Returns the Status
        /// </summary>
        public string Status
        {
            // Throws if the assignment has no status, since the status description is read without
            // a null check.
            get { return Assignment.AssignmentStatus.Description; }
        }

        /// <summary>
        /// Returns whether or not the assignment has been signed by the customer.
        /// </summary>
        public bool CustomerSigned
        {
            // A null signature and an empty one both count as unsigned, matching the
            // customer-signed filter used when the list is rebuilt.
            get { return Assignment.CustomerSignature != null && Assignment.CustomerSignature.Length > 0; }
        }
    }
}
