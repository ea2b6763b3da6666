// Stand-in for the maker's DSM entity contracts: only the members that the program uses.
namespace ISFS.Client.DSM.Business.Contracts.Entities
{
    /// <summary>
    /// A service assignment held by the DSM back-end.
    /// </summary>
    public interface IAssignment
    {
        /// <summary>
        /// The assignment's identifier.
        /// </summary>
        string CSAAssignmentIdentifier { get; set; }

        /// <summary>
        /// The assignment's status.
        /// </summary>
        AssignmentStatus AssignmentStatus { get; set; }

        /// <summary>
        /// The customer's signature; null or empty when unsigned.
        /// </summary>
        byte[] CustomerSignature { get; set; }

        /// <summary>
        /// The assignment XML.
        /// </summary>
        string AssignmentXml { get; set; }

        /// <summary>
        /// The CSA XML.
        /// </summary>
        string CSAXml { get; set; }
    }

    /// <summary>
    /// A service assignment.
    /// </summary>
    public class Assignment : IAssignment
    {
        /// <inheritdoc />
        public string CSAAssignmentIdentifier { get; set; }

        /// <inheritdoc />
        public AssignmentStatus AssignmentStatus { get; set; }

        /// <inheritdoc />
        public byte[] CustomerSignature { get; set; }

        /// <inheritdoc />
        public string AssignmentXml { get; set; }

        /// <inheritdoc />
        public string CSAXml { get; set; }
    }

    /// <summary>
    /// An assignment status.
    /// </summary>
    public class AssignmentStatus
    {
        /// <summary>
        /// The status code, such as "I" for In Process.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// The status description.
        /// </summary>
        public string Description { get; set; }
    }
}
