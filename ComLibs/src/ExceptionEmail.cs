namespace IXLAVO
{
    using System;
    /// <summary>
    /// Class to produce the template output
    /// </summary>
    
    #line 1 "D:\Data\CSharp\Libs\ComLibs\IXLAVO\ExceptionEmail.tt"
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.TextTemplating", "15.0.0.0")]
    public class ExceptionEmail : ExceptionEmailBase
    {
#line hidden
        /// <summary>
        /// Create the template output
        /// </summary>
        public virtual string TransformText()
        {
            this.Write("<html>\r\nHi,\r\n<br /><br />\r\nAn unhandled exception has been captured, and the exception info" +
                    "rmation is below:\r\n<br /><br />\r\n<b>Organisation ID: </b>");
            
            #line 16 "D:\Data\CSharp\Libs\ComLibs\IXLAVO\ExceptionEmail.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(OrganisationSerialKey));
            
            #line default
            #line hidden
            this.Write("<br />\r\n<b>Login ID: </b>");
            
            #line 17 "D:\Data\CSharp\Libs\ComLibs\IXLAVO\ExceptionEmail.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(LoginID));
            
            #line default
            #line hidden
            this.Write("<br />\r\n<b>Application Version: </b>");
            
            #line 18 "D:\Data\CSharp\Libs\ComLibs\IXLAVO\ExceptionEmail.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(ApplicationVersion));
            
            #line default
            #line hidden
            this.Write("<br />\r\n<b>Client IP Address: </b>");
            
            #line 19 "D:\Data\CSharp\Libs\ComLibs\IXLAVO\ExceptionEmail.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(IPAddress));
            
            #line default
            #line hidden
            this.Write("<br />\r\n<h4>Exception:</h4>\r\n<pre>\r\n");
            
            #line 22 "D:\Data\CSharp\Libs\ComLibs\IXLAVO\ExceptionEmail.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(ExceptionMessage));
            
            #line default
            #line hidden
            this.Write("\r\n</pre>\r\n<h4>Inner Exception:</h4>\r\n<pre>\r\n");
            
            #line 25 "D:\Data\CSharp\Libs\ComLibs\IXLAVO\ExceptionEmail.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(InnerException));
            
            #line default
            #line hidden
            this.Write("\r\n</pre>\r\n<h4>Stack Trace:</h4>\r\n<pre>\r\n");
            
            #line 28 "D:\Data\CSharp\Libs\ComLibs\IXLAVO\ExceptionEmail.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(StackTrace));
            
            #line default
            #line hidden
            this.Write("\r\n</pre>\r\n</html>");
            return this.GenerationEnvironment.ToString();
        }

        public string OrganisationSerialKey { get; set; }
        public string LoginID { get; set; }
        public string ApplicationVersion { get; set; }
        public string IPAddress { get; set; }
        public string ExceptionMessage { get; set; }
        public string StackTrace { get; set; }
        public string InnerException { get; set; }
        public string InnerExceptionStackTrace { get; set; }
    }
    
    #line default
    #line hidden
}
