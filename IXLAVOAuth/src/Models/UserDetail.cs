/*
 * Profile from the userinfo endpoint after NS removal; Authenticate returns apikey, org_serialkey,
 * email and is_admin from it.
 */
using System;

namespace IXLAVO.Auth.Models
{
    public class UserDetail
    {
        public string sub { get; set; }
        public string nickname { get; set; }
        public string name { get; set; }
        public string picture { get; set; }
        public DateTime? updated_at { get; set; }
        public string email { get; set; }
        public string apikey { get; set; }
        public string org_serialkey { get; set; }
        /// <summary>
        /// Nullable, so a missing claim reaches the caller as null rather than false.
        /// </summary>
        public bool? is_admin { get; set; }
    }
}
