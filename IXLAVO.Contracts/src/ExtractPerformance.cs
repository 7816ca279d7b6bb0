/*
 * Holds timing and volume figures for one step of an extract, such as bytes downloaded or rows
 * inserted, keyed by method, operation and endpoint URL. It is a plain class with no data contract
 * attributes. TimeTaken is computed from the two timestamps rather than stored.
 */
using System;

namespace IXLAVO
{
    public class ExtractPerformance
    {
        public string Method { get; set; }

        public string Operation { get; set; }

        public string OperationDescription { get; set; }

        public DateTime? StartTime { get; set; }

        public DateTime? FinishTime { get; set; }

        public double? TimeTaken
        {
            get
            {
                // Null until FinishTime is set; otherwise the span in seconds, so a start of
                // 10:00:00 and a finish of 10:01:30 give 90.0. StartTime is expected to be set
                // whenever FinishTime is.
                return this.FinishTime == null ? null : (double?)((Convert.ToDateTime(this.FinishTime) - Convert.ToDateTime(this.StartTime)).TotalSeconds);
            }
        }

        public long? BytesDownloaded { get; set; }

        public long? RowsInserted { get; set; }

        public string EndpointURL { get; set; }

        /// <summary>
        /// Every member starts null, so TimeTaken reads null until FinishTime is assigned.
        /// </summary>
        public ExtractPerformance() 
        {
            this.Method = null;
            this.Operation = null;
            this.OperationDescription = null;
            this.EndpointURL = null;
            this.BytesDownloaded = null;
            this.RowsInserted = null;
            this.StartTime = null;
            this.FinishTime = null;
        }

        public ExtractPerformance(
            string method, string operation, string operationDescription,
            string endpointURL, long? bytesDownloaded, long? rowsInserted,
            DateTime? startTime, DateTime? finishTime)
        {
            this.Method = method;
            this.Operation = operation;
            this.OperationDescription = operationDescription;
            this.EndpointURL = endpointURL;
            this.BytesDownloaded = bytesDownloaded;
            this.RowsInserted = rowsInserted;
            this.StartTime = startTime;
            this.FinishTime = finishTime;
        }
    }

}
