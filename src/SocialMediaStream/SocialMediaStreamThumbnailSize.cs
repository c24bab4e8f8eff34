/*
 * Sizes a stream thumbnail can take; large is the only one declared.
 */
namespace LanraVex.Modules.LanraVexGallery.SocialMediaStream
{
    public enum SocialMediaStreamThumbnailSize
    {
        large
    }
}
