/*
 * Holds two settable flags, one for clearing a company array and one for asking for a company
 * refresh.
 */
namespace IXLAVO
{
    public class CompanySlotRefreshInformation
    {
        public bool ClearCompanyArray { get; set; }

        public bool AskCompanyRefresh { get; set; }

        /// <summary>
        /// The default clears the array and does not ask for a refresh.
        /// </summary>
        public CompanySlotRefreshInformation()
        {
            ClearCompanyArray = true;
            AskCompanyRefresh = false;
        }

        public CompanySlotRefreshInformation(bool clearCompanyArray, bool askCompanyRefresh)
        {
            ClearCompanyArray = clearCompanyArray;
            AskCompanyRefresh = askCompanyRefresh;
        }
    }
}
