/*
 * Base result message: text, image, tooltip, headline, optional client script and the quality it
 * concerns. This base asks the formatter for a generic result, and subclasses override
 * GetPresentation to pick their own formatter method. StoreQualityInfo fills the image fields from
 * a quality for subclasses that report quality changes.
 */
using Priderel.Core.Attributes;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.Utility;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core.Result
{
	public class CoreMessage : ICoreMessage
    {
		protected string _message;
        private string _relevantQualityName;
        protected string _imagetooltip;
        protected string _visualization;
        private string _image;
        private string _headline;
        private string _script;

        public CoreMessage() { }

        /// <summary>
        /// The message text
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        /// <summary>
        /// Nothing in this class writes _visualization; the getter turns null into an empty string.
        /// </summary>
        public string Visualization { get { return _visualization ?? string.Empty; } }

	    public string Script
	    {
		    get { return _script; }
		    set { _script = value; }
	    }

	    public virtual IResultPresentation GetPresentation(IResultFormatter formatter)
	    {
		    return formatter.GetResult(this);
	    }

	    public string ImageTooltip
	    {
		    get { return _imagetooltip; }
		    set { _imagetooltip = value; }
	    }

	    /// <summary>
        /// The name of the image (held under images_general), if any
        /// </summary>
        public string Image
        {
            get { return _image; }
            set { _image = value; }
        }

        public int? RelevantQualityId { get; set; }

        public string RelevantQualityName
        {
            get { return _relevantQualityName; }
            set { _relevantQualityName = value; }
        }

        /// <summary>
        /// A headline to go with the image. Will default to deHTMLed <see cref="Message"/> if not set
        /// </summary>
        public string Headline { get { return _headline ?? _message.WithoutHtml(); } set { _headline = value; } }

        /// <summary>
        /// Returns the raw message, HTML included, not the Headline fallback.
        /// </summary>
        public override string ToString()
        {
            return _message;
        }

        /// <summary>
        /// Wraps the script in a jQuery document-ready block. For example, Script "x()" yields
        /// &lt;script type="text/javascript"&gt;$(document).ready(function() {x()})&lt;/script&gt;.
        /// </summary>
        public string RenderScript()
        {
            return "<script type=\"text/javascript\">$(document).ready(function() {" + _script + "})</script>";
        }

        #region Message creators for Quality Changes
        /// <summary>
        /// Sets the id, the image and a three-line tooltip of name, description and enhancements
        /// description; RelevantQualityName is left unset.
        /// </summary>
        protected void StoreQualityInfo(Quality q)
        {
            RelevantQualityId = q.Id;
            ImageTooltip = q.Name + "\n" + q.Description + "\n" + q.EnhancementsDescription;
            Image = q.Image;
        }
        #endregion
    }
}
