namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// The outside video services a portal can prefer.
    /// </summary>
    public enum VideoServices
    {
        None,
        Wistia,
        Vimeo
    }
}
