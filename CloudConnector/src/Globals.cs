/*
 * Holds process-wide static values shared by the application. Startup sets DevServerMode and
 * CountrySubstitutions, ComLibs construction and exception reporting read them, and
 * ApplicationVersion is read from the executing assembly on each access.
 */
#region

using System;
using System.Reflection;

#endregion

namespace IXLAVO {
    public static class Globals {
        public static bool DevServerMode { get; set; }
        public static CountrySubstitutions CountrySubstitutions { get; set; }
        public static string OrganisationSerialKey { get; set; }
        public static int? CompanyID { get; set; }
        public static string LoginID { get; set; }
        public static string ApplicationVersion {
            get {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }
    }
}
