// Stands in for DotNetNuke (DNN), the host program of the module, which can't be had here:
// the field label and the text editor of DotNetNuke.UI.UserControls, as plain server controls
// (markup: <%@ Register TagPrefix="dnn" Namespace="DotNetNuke.UI.UserControls" Assembly="DotNetNuke" %>).
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Modules.HTMLEditorProvider;

namespace DotNetNuke.UI.UserControls
{
    /// <summary>
    /// A field label, rendered as &lt;label&gt;. With no Text it shows the text of ResourceKey (else of
    /// its ID) from the module's resource file, as DNN does; HelpText becomes the title.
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

        public string HelpText
        {
            get { return (string)ViewState["HelpText"] ?? ""; }
            set { ViewState["HelpText"] = value; }
        }

        public string ResourceKey { get; set; }

        public string ControlName { get; set; }

        public string Suffix { get; set; }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            if (!string.IsNullOrEmpty(ControlName))
            {
                Control target = NamingContainer.FindControl(ControlName);
                if (target != null)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.For, target.ClientID);
                }
            }
            if (HelpText.Length > 0)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Title, HelpText);
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            string text = Text;
            if (text.Length == 0)
            {
                PortalModuleBase module = FindModule();
                if (module != null)
                {
                    text = DotNetNuke.Services.Localization.Localization.GetString(string.IsNullOrEmpty(ResourceKey) ? ID : ResourceKey, module.LocalResourceFile) ?? "";
                }
            }
            writer.Write(HttpUtility.HtmlEncode(text + Suffix));
        }

        private PortalModuleBase FindModule()
        {
            Control parent = Parent;
            while (parent != null && !(parent is PortalModuleBase))
            {
                parent = parent.Parent;
            }
            return (PortalModuleBase)parent;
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

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write(HttpUtility.HtmlEncode(Text));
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
