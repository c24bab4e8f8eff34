// Stands in for DotNetNuke (DNN), the host program of the module, which can't be had here:
// the field label and the text editor of DotNetNuke.UI.UserControls, as plain server controls
// (markup: <%@ Register TagPrefix="dnn" Namespace="DotNetNuke.UI.UserControls" Assembly="DotNetNuke" %>).
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Modules.HTMLEditorProvider;

namespace DotNetNuke.UI.UserControls
{
    /// <summary>
    /// A field label, rendered as &lt;label&gt; with its Text.
    /// </summary>
    public class LabelControl : WebControl
    {
        public LabelControl() : base(HtmlTextWriterTag.Label)
        {
        }

        public string Text
        {
            get { return (string)ViewState["Text"] ?? ""; }
            set { ViewState["Text"] = value; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write(HttpUtility.HtmlEncode(Text));
        }
    }

    /// <summary>
    /// The text editor, rendered as a plain &lt;textarea&gt; named by its UniqueID; the posted value
    /// comes back into Text.
    /// </summary>
    public class TextEditor : WebControl, IPostBackDataHandler
    {
        private HtmlEditorProvider richText;

        public TextEditor() : base(HtmlTextWriterTag.Textarea)
        {
        }

        public string Text
        {
            get { return (string)ViewState["Text"] ?? ""; }
            set { ViewState["Text"] = value; }
        }

        /// <summary>
        /// The editor's rich-text part; its Text is the editor's Text.
        /// </summary>
        public HtmlEditorProvider RichText
        {
            get
            {
                if (richText == null)
                {
                    richText = new HtmlEditorProvider(this);
                }
                return richText;
            }
        }

        /// <summary>
        /// Written by hand: the writer's own textarea tag adds line breaks and tabs to the text.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<textarea name=\"" + UniqueID + "\" id=\"" + ClientID + "\">" + HttpUtility.HtmlEncode(Text) + "</textarea>");
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            if (posted != null && posted != Text)
            {
                Text = posted;
                return true;
            }
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }
    }
}

namespace DotNetNuke.Modules.HTMLEditorProvider
{
    /// <summary>
    /// The editor behind a TextEditor; here it only passes Text through to it.
    /// </summary>
    public class HtmlEditorProvider
    {
        private readonly UI.UserControls.TextEditor editor;

        public HtmlEditorProvider(UI.UserControls.TextEditor editor)
        {
            this.editor = editor;
        }

        public string Text
        {
            get { return editor.Text; }
            set { editor.Text = value; }
        }
    }
}
