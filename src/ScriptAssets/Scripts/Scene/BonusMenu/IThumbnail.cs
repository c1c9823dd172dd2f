namespace Scene.BonusMenu {

// Data of a thumbnail (album image or cast message).
public interface IThumbnail
{
    int ID { get; set; }
    string FileName { get; set; }
    string Group { get; set; }
    string Thumbnail { get; set; }
    string ImageFile { get; set; }
    string SoundFile { get; set; }
    string MessageFile { get; set; }
    bool IsMovie { get; set; }
    /// <summary>
    /// Implementations may return placeholder data while this is true.
    /// </summary>
    bool IsUnknown { get; set; }
}

}
