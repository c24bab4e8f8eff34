namespace LanraVex.Modules.LanraVexGallery
{
    public static class ConstantStrings
    {
        public const string cssSuccessMessage = "NormalGreen";

        public const string cssErrorMessage = "NormalRed";

        /// <summary>
        /// What ImageCreation.ResizeMainImage returns when the image is already small enough.
        /// </summary>
        public const string NoResizeNecessary = "imageTooSmall";
    }
}
