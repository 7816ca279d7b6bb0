using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
	/// <summary>
	/// Represents the JSON User object from the API - inherits the IRUser object and adds optional Phone
	/// </summary>
	[Serializable]								// Add serialization to the class just in case it's used in a remote service
	[DataContract]								// Make it data contract so that it can also be used in a remote service
	public class User : IRUser, ICloneable
	{
		/// <summary>
		/// Gets or sets the Phone (not required - exists mainly for contact purposes)
		/// </summary>
		[DataMember]
		public string Phone { get; set; }

        /// <summary>
        /// Returns a copy of the WSUser
        /// </summary>
        /// <remarks>Implements the <see cref="ICloneable" /> interface.</remarks>
        /// <returns>Shallow copy of the WSUser</returns>
        public object Clone()
        {
            // The copy is shallow: any reference-typed members inherited from IRUser are shared
            // with the original, while Phone, being a string, is safe to reassign on the copy.
            return this.MemberwiseClone();
        }
	}
}
