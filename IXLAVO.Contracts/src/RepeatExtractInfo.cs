using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace IXLAVO
{
    /// <summary>
    /// Extended information used for repeat extract notifications - combines information on the organisation, the license and the extracts
    /// </summary>
    [DataContract]
    public class RepeatExtractInfo		// note this is read only, no changed tracking
	{
        #region License Data

        /// <summary>
		/// Identifier of the organisation
		/// </summary>
		[DataMember]
        public string OrganisationID { get; set; }      // this is the internal IR ORGANISATION ID
        /// <summary>
        /// Name of the organisation
        /// </summary>
        [DataMember]
        public string OrganisationName { get; set; }
        /// <summary>
        /// Contact name for the organisation - first name
        /// </summary>
        [DataMember]
        public string OrganisationContactName { get; set; }
        /// <summary>
        /// Contact number for the organisation
        /// </summary>
        [DataMember]
        public string OrganisationContactNumber { get; set; }
        /// <summary>
        /// Contact email address for the organisation
        /// </summary>
        [DataMember]
        public string OrganisationContactEmailAddress { get; set; }
        /// <summary>
        /// Stores the unique code for the company within the organisation
        /// </summary>
        [DataMember]
        public int? CompanyCode { get; set; }
        /// <summary>
        /// Stores the name of the company (if identified) within the organisation
        /// </summary>
        [DataMember]
        public string CompanyName { get; set; }

        #endregion

        #region Extract Dates

        /// <summary>
        /// Stores the start date of the extract
        /// </summary>
        [DataMember]
        public DateTime? StartDate { get; set; }
        /// <summary>
        /// Stores the end date of the extract
        /// </summary>
        [DataMember]
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// Stores whether the extract was successful
        /// </summary>
        [DataMember]
        public bool ExtractSuccessful { get; set; }
        /// <summary>
        /// Stores how long it took for the extract to be processed (H:mm:ss)
        /// </summary>
        [DataMember]
        public string TimeTaken { get; set; }
        /// <summary>
        /// Stores any exception error message
        /// </summary>
        [DataMember]
        public string ExtractErrorMessage { get; set; }
        /// <summary>
        /// Holds information that can be set by the caller and results in a header being generated as part of the email message body
        /// </summary>
        [DataMember]
        public string HeaderText { get; set; }

        #endregion
    }
}
