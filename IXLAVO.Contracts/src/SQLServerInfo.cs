using System;
using System.Runtime.Serialization;

namespace IXLAVO
{
	/// <summary>
	/// Data contract that wraps all the important information about the SQL Server
	/// </summary>
	[Serializable]
	[DataContract]
	public class SQLServerInfo 
	{
		/// <summary>
		/// Gets or sets the sql server name
		/// </summary>
		[DataMember]
		public string ServerName { get; set; }
		/// <summary>
		/// Gets or sets the sql server instance name
		/// </summary>
		[DataMember]
		public string InstanceName { get; set; }
		/// <summary>
		/// Gets or sets the SQL Server Version
		/// </summary>
		[DataMember]
		public string Version { get; set; }
		

		/// <summary>
		/// Sets or gets the DataSource - concatente of the ServerName and the InstanceName
		/// </summary>
		[DataMember]
		public string DataSource
		{
			get
			{
				// An empty or null InstanceName gives just ServerName, e.g. "DB01"; with an
				// instance it gives "DB01\SQLEXPRESS".
				return (!string.IsNullOrEmpty(InstanceName)) ? string.Format("{0}\\{1}", ServerName, InstanceName) : ServerName;
			}
			set
			{
				if(value != null && value.Contains("\\"))	// split into [server] \ [instance]
				{
					// Split on every backslash keeps only the first two parts, so "a\b\c" leaves
					// ServerName "a", InstanceName "b" and drops "c".
					ServerName = value.Split('\\')[0];
					InstanceName = value.Split('\\')[1];
				}
				else	// default instance
				{
					// A null or backslash-free value is the default instance; InstanceName is
					// cleared so the getter returns ServerName alone.
					ServerName = value;
					InstanceName = null;
				}
			}
		}

		/// <summary>
		/// Returns the DataSource string [Server]\[Instance]
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Same format as the DataSource getter; keep the two in step.
			return (!string.IsNullOrEmpty(InstanceName)) ? string.Format("{0}\\{1}", ServerName, InstanceName) : ServerName;
		}

	}
}
