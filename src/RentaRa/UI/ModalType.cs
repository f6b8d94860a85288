namespace RentaRa.UI
{
    public enum ModalType
    {
        /// <summary>
        /// The only value, and so also the default one.
        /// </summary>
        PickLibraryPhotoModal
    }
}
