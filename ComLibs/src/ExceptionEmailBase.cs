using System;
using System.Globalization;
using System.Text;

namespace IXLAVO
{
    /// <summary>
    /// Base class of the ExceptionEmail text template: collects the written text.
    /// </summary>
    public class ExceptionEmailBase
    {
        private StringBuilder generationEnvironment;
        private ToStringInstanceHelper toStringHelper = new ToStringInstanceHelper();

        /// <summary>
        /// The text written so far.
        /// </summary>
        protected StringBuilder GenerationEnvironment
        {
            get { return generationEnvironment ?? (generationEnvironment = new StringBuilder()); }
            set { generationEnvironment = value; }
        }

        public ToStringInstanceHelper ToStringHelper
        {
            get { return toStringHelper; }
        }

        public void Write(string textToAppend)
        {
            if (!String.IsNullOrEmpty(textToAppend))
            {
                GenerationEnvironment.Append(textToAppend);
            }
        }

        /// <summary>
        /// Turns template values into text in the invariant culture; null gives "".
        /// </summary>
        public class ToStringInstanceHelper
        {
            public string ToStringWithCulture(object objectToConvert)
            {
                if (objectToConvert == null)
                {
                    return String.Empty;
                }
                IConvertible convertible = objectToConvert as IConvertible;
                return convertible != null ? convertible.ToString(CultureInfo.InvariantCulture) : objectToConvert.ToString();
            }
        }
    }
}
