/*
 * One entry of the JSON list that AccountRight.DownloadCompanyFileData deserialises: a company
 * file plus its list of resource strings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXLAVO.JSON_Classes.SystemInfo
{
    [DataContract()]
    [Serializable()]
    public class AccountRightLiveInfo
    {
        [DataMember(Name = "CompanyFile")]
        public CompanyFile CompanyFile { get; set; }
        [DataMember(Name = "Resources")]
        public List<string> Resources { get; set; }
    }
}
