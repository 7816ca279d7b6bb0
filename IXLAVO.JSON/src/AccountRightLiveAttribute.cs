/*
 * Defines an attribute holding an Execute flag and an EndPoint string, which default to false and
 * empty.
 */
using System;




namespace IXLAVO {
 public class AccountRightLiveAttribute : Attribute
    {

        public Boolean Execute { get; set; }
        public String EndPoint { get; set; }


        public AccountRightLiveAttribute()
        {
            this.Execute = false;
            this.EndPoint = string.Empty;
        }

    }




}
