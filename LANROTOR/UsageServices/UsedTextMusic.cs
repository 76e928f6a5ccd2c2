namespace LANROTOR.UsageServices {
    
    
    /// <summary>
    /// What of an element is shown, used or reported: nothing chosen, its title only, its text, its
    /// text with the melody, or its text with the setting (text, melody and harmony: the most that can
    /// be used, so "both" text and music). The program names each choice in several ways; the names of
    /// one choice share its value: Information is the hymn view's info page, where no text or music tab
    /// is chosen; Book is a hymn sung from the book, only its title printed; TextOnly, UseText and
    /// displayMusic stand where only text is shown; TextAndMelody and UseMelody where the melody is;
    /// Setting, TextAndSetting, UseBoth and Both where the setting is.
    /// </summary>
    /// <remarks>ToString() (used in messages) gives, for a value with several names, the one Mono's
    /// binary search over the sorted names meets first; the order below makes that the plain name
    /// (Unknown, TitleOnly, Text, Melody, Setting). Adding a name moves it: check the names again.</remarks>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://lanrotor.renvatra.org/services")]
    public enum UsedTextMusic {
        
        Information = 0,
        Unknown = 0,
        
        Book = 1,
        TitleOnly = 1,
        
        TextOnly = 2,
        UseText = 2,
        displayMusic = 2,
        Text = 2,
        
        TextAndMelody = 3,
        Melody = 3,
        UseMelody = 3,
        
        Setting = 4,
        Setting1 = 4,
        TextAndSetting = 4,
        UseBoth = 4,
        Both = 4,
    }
}
