/*
 * Types matching an e-document user lookup response. eMainDocument holds an OperationResult with a
 * success flag, a title and a message, plus the returned user as an EDocument. That EDocument
 * holds a header title and an array of aliases, each with a document type, an alias type and a
 * name. None of the properties has a default.
 */
namespace SoldaVel.Mobile.Model.eInvoice
{
    public class Aliases
    {
        public string DocumentType { get; set; }
        public string AliasType { get; set; }
        public string Name { get; set; }
    }
    public class EDocument
    {
        public eDocumentHeader Header { get; set; }
        /// <summary>
        /// This is an array, not a list, and it is null if it is never assigned.
        /// </summary>
        public Aliases[] Aliases { get; set; }
    }
    public class eDocumentHeader
    {
        public string Title { get; set; }
    }
    public class eMainDocument
    {
        /// <summary>
        /// Callers can check IsSucceeded here before reading EDocumentUser.
        /// </summary>
        public OperationResult OperationResult { get; set; }
        public EDocument EDocumentUser { get; set; }
    }
    public class OperationResult
    {
        public bool IsSucceeded { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
