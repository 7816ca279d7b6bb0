namespace IXLAVO
{
	/// <summary>
	/// Class for the results of saving a company via the Cloud Connector
	/// </summary>
	public class SaveCompanyResult
	{
		/// <summary>
		/// Status of save (true if saved, false if not)
		/// </summary>
		public bool Status
		{ get; set; }

		/// <summary>
		/// IR Company id
		/// </summary>
		public int? IRCompanyID
		{ get; set; }

		/// <summary>
		/// Defaults to a failed save, with no company id.
		/// </summary>
		public SaveCompanyResult()
		{
			Status = false;
			IRCompanyID = null;
		}

		/// <summary>
		/// Always stores an id, even when status is false.
		/// </summary>
		public SaveCompanyResult(bool status, int irCompanyID)
		{
			Status = status;
			IRCompanyID = irCompanyID;
		}
	}
}
